using UnityEngine;

/// <summary>
/// A bot's mechanics, removed when it dies.
/// </summary>
public class MecaBot : MonoBehaviour
{
}
