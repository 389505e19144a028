using UnityEngine;

/// <summary>
/// A character's movement magnitude, removed when it dies.
/// </summary>
public class MecaMagnitude : MonoBehaviour
{
}
