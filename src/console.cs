/*
 * Each frame, when basic is set, shows its can_move value joined with no separator to its Target's
 * name.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class console : MonoBehaviour
{
    public Text tt;

    public Basic_anim basic;
    // Update is called once per frame
    void Update()
    {
        if (basic != null)
        {
            tt.text = basic.can_move.ToString()+basic.Target.name;
        }
    }
}
