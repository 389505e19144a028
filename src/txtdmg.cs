using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Damage popup: shows st in its Text, then removes itself after a second; boost marks a
/// multiplied hit.
/// </summary>
public class txtdmg : MonoBehaviour
{
    public string st;
    public bool boost;

    void Start()
    {
        GetComponent<Text>().text = st;
        Destroy(gameObject, 1);
    }
}
