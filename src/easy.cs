/*
 * Holds the game's shared state behind the static me, which Awake sets: the players' input, the
 * aim point, the score counters and the end message. proche finds the nearest object, Calcul_dmg
 * and bot_dead add to the running totals, finish stores the message that the frame loop in Program
 * checks, and Draw_Particule spawns a copy of particule that is destroyed five seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game controller: the selected character and its aim point, the players' input, the score
/// and the end of the game.
/// </summary>
public class easy : MonoBehaviour
{
    public static easy me;

    [System.Serializable]
    public class inpot_class
    {
        public float h;
        public float v;
    }
    public inpot_class[] inpot;

    public Transform hit_pos;
    public info scriptplayer;
    public GameObject iam;
    public GameObject particule;

    public bool youwin;
    public int score;
    public int score_distance;
    public int bot_kill;
    public float total_dmg;
    public string end;

    void Awake()
    {
        me = this;
    }

    /// <summary>
    /// Gives null for an empty list; on equal distances the strict comparison keeps the earlier
    /// object.
    /// </summary>
    public GameObject proche(List<GameObject> list, Vector3 pos)
    {
        GameObject near = null;
        float best = float.MaxValue;
        foreach (GameObject go in list)
        {
            float d = Vector3.Distance(go.transform.position, pos);
            if (d < best)
            {
                best = d;
                near = go;
            }
        }
        return near;
    }

    public void Calcul_dmg(float dmg)
    {
        total_dmg += dmg;
    }

    public void bot_dead()
    {
        bot_kill++;
    }

    public void finish(string message)
    {
        end = message;
        Debug.Log("finish " + message);
    }

    public void Draw_Particule(Transform where)
    {
        if (particule != null)
        {
            GameObject go = (GameObject)Instantiate(particule, where.position, where.rotation);
            Destroy(go, 5);
        }
    }
}
