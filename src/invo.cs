using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The loot prefabs, in item level order.
/// </summary>
public class invo : MonoBehaviour
{
    public static invo me;
    public List<GameObject> all;

    void Awake()
    {
        me = this;
    }
}
