using UnityEngine;

/// <summary>
/// A loot item: its icon and id.
/// </summary>
public class Loot : MonoBehaviour
{
    public Sprite icon;
    public int id;
}
