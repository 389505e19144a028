using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game data: level, choices, shared life and the stats that grow with the level.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager me;

    [System.Serializable]
    public class entry
    {
        public GameObject iam;
        public int level;
    }
    public List<entry> perso;
    public List<entry> car;

    /// <summary>
    /// One stat for each Stat_kind, in its order.
    /// </summary>
    public Use.Stat[] stats;

    public float life;
    public float def;
    public int inlevel;
    public int inweapon;
    public int inperso;
    public int incar;
    public int ilvl;
    public int fakeloot;
    public float factor_degat_multiple = 1;

    void Awake()
    {
        me = this;
    }

    public float Calcul(Stat_kind c)
    {
        Use.Stat s = stats[(int)c];
        return s.base_value + s.per_level * inlevel;
    }

    public string txt_int(float value)
    {
        return value.ToString("0");
    }
}
