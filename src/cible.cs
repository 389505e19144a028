/*
 * Keeps a Target GameObject for its object: on start it picks a Tagg from info.bot, fills Target
 * from objects carrying that tag, and, when can_change_target is set, repeats that search once a
 * second. Each frame Target either follows easy.me.hit_pos while info.select is set or gives a
 * ground-plane distance, and an empty Target triggers a new search.
 */
using System;

using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class cible : MonoBehaviour
{
    [SerializeField]
    public enum TargetType
    {
        nothing,
        Player,
        Zone,
        RandTag,
    }
    public GameObject Target;
    public float target_distance;
    public Tagg tt;
    info inf;

    public bool can_change_target=true;

    void Start()
    {
        inf = transform.root.GetComponentInChildren<info>();
        if (inf.bot)
        {
            tt = Tagg.Player;
        }
     else   tt = Tagg.GameController;

        ChangeTarget();
        if (can_change_target)
            InvokeRepeating("Check_Close_Target", 1, 1);
    }

    public void Check_Close_Target()
    {
        ChangeTarget();
    }
    // Update is called once per frame
    void Update()
    {
        if (inf.select)
            Target = easy.me.hit_pos.gameObject;
        else if (Target == easy.me.hit_pos.gameObject)
            Target = null;

            if (Target != null)
        {
            Vector3 a = transform.position;
            Vector3 b = Target.transform.position;
            a.y = 0;
            b.y = 0;
            // Heights are zeroed first, so a target 3 units up and 4 across gives 4, not 5.
            target_distance = Vector3.Distance(a, b);
        }
        else
        {
            ChangeTarget();
        }
    

      
    }

    public void Special_Target(Tagg t)
    {
        tt = t;
        ChangeTarget();
    }
    public void ChangeTarget()
    {       

        // The enum member's name is the tag searched for; with no match, Target keeps its earlier
        // value.
        string t = System.Enum.GetName(typeof(Tagg), tt);
       if( GameObject.FindGameObjectsWithTag(t).Length!=0)
        {
            Target = GameObject.FindGameObjectsWithTag(t)[0];
            Target = easy.me.proche(GameObject.FindGameObjectsWithTag(t).ToList(), transform.position);
        }
    }
  
}
