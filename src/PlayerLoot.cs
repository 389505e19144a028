using UnityEngine;

/// <summary>
/// Loot dropped in the scene: iam is the id of the item.
/// </summary>
public class PlayerLoot : MonoBehaviour
{
    public int iam;
}
