/*
 * Per-unit stats and state: life, attack, energy, invulnerability and death. Start spawns the
 * optional Canvas and Skill children and caches the Animator, Basic_anim, cible and deplace. After
 * the frame ends it runs setup, which takes stats from GameManager by role (boss, bot or player).
 * takedmg applies an attacker's pow_atk with a 0.1 s invulnerability window. check_if_life turns a
 * unit with no life left into a dead one once and awards progress. For team 0, Update keeps select
 * in sync with easy.me.iam.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class info : MonoBehaviour {
	public int iam;

    public bool select;

    public int team;

    public int lvl;
    public GameObject Canvas;
    public GameObject Skill;
    [HideInInspector]
    public Animator meca;

    public bool dosetup;

    [System.Serializable]
    public class setup_class
    {
        public Use.Stat life;
        public Use.Stat pow_atk;
    }

    public bool force_easy;
    public bool end_on_dead;
    public bool bot;

    public bool boss;

    public bool stop;

    public float life = 5;
    public int max_life = 5;

    public float pow_atk = 5;

    public int Energie;
    public bool invu;
    public bool dead;

    public float destroy_after;

    public bool see_txt;
    [HideInInspector]
    public Basic_anim basic;

    public setup_class Setup;
    cible cib;
    deplace dep;
    

    public void Set_bot(bool bo)
    {
        bot = true;
    }
    public void Set_boss(bool bo)
    {
        boss = true;
    }

    /// <summary>
    /// Marks this object as the selected one; Update reads easy.me.iam to set select.
    /// </summary>
    public void hitme()
    {
        easy.me.iam = this.gameObject;
    }

    public void Set_iam(int i)
    {
        iam = i;
    }

    IEnumerator Start()
    {
        if (Canvas != null)
        {
            GameObject _canvas = Instantiate(Canvas, transform.position, Quaternion.identity) as GameObject;
            _canvas.transform.SetParent(transform);
            _canvas.SetActive(true);
        }

        if (Skill != null)
        {
            Skill = Instantiate(Skill, transform.position, Quaternion.identity) as GameObject;
            Skill.transform.SetParent(transform);
            Skill.SetActive(true);
        }

        
        if (meca == null)
        {
            if (gameObject.GetComponentInChildren<Animator>() != null)
            {
                meca = gameObject.GetComponentInChildren<Animator>();
            }
        }

        if (gameObject.GetComponentInChildren<Basic_anim>() != null)
        {
            basic = gameObject.GetComponentInChildren<Basic_anim>();
        }

        if (gameObject.GetComponentInChildren<cible>() != null)
        {
            cib = gameObject.GetComponentInChildren<cible>();

        }

        if (gameObject.GetComponentInChildren<deplace>() != null)
        {
            dep = gameObject.GetComponentInChildren<deplace>();

        }

        // setup runs only after the end of the first frame, after the components above are cached.
        yield return new WaitForEndOfFrame();
        if (dosetup)
        {
            setup();
        }
        if (bot)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // Set after setup, so a GameController-tagged unit gets player stats but is treated as a
        // bot in takedmg and check_if_life.
        if(gameObject.CompareTag("GameController"))
        {
            bot = true;
        }

    }
    public void Upgrade()
    {
        lvl++;
    }

    public int[] life_by_level;

    public void setup()
    {
        // boss wins over bot when both are set.
        if(boss)
        {
            setup_boss();
        }
        else if (bot)
        {
            life = GameManager.me.Calcul(Stat_kind.Bot_life);
            pow_atk = GameManager.me.Calcul(Stat_kind.Bot_atk);
        }
        else
        {
            pow_atk = GameManager.me.Calcul(Stat_kind.Player_dmg);
            easy.me.Calcul_dmg(pow_atk);
            life = GameManager.me.life;

            // This assignment is the one that stays: def 40 gives life 80.
            life = GameManager.me.def * 2;
        }

        Debug.Log("setup life " + life);
        Debug.Log("setup atk " + pow_atk);
    }

    public void setup_boss()
    {

        // The level index is clamped into the array: inlevel 12 with 10 entries uses index 9, and
        // a negative level uses index 0.
        life = life_by_level[Mathf.Clamp(GameManager.me.inlevel, 0, life_by_level.Length - 1)];
        pow_atk = GameManager.me.Calcul(Stat_kind.Boss_atk);
        // The final attack is GameManager life divided by (60 - inlevel); for example, life 600 at
        // inlevel 10 gives 600 / 50.
        pow_atk = GameManager.me.life / (60 - GameManager.me.inlevel );
        boss = true;
        Debug.Log("Boss life " + life);
        Debug.Log("Boss atk " + pow_atk);

    }
    
    /// <summary>
    /// Takes a hit as if from easy.me.scriptplayer's info.
    /// </summary>
    public void hit()
    {
        takedmg(easy.me.scriptplayer);
    }

    /// <summary>
    /// Removes exactly one life and ignores invu.
    /// </summary>
    public void takedmgb()
    {
        life--;
        check_if_life();
        if (dep)
        {
            dep.move_stop();
        }
    }
    /// <summary>
    /// Receiver of the grenade's takethis(50). It ignores invu, so several colliders in range each
    /// subtract 50.
    /// </summary>
    public void takethis(float dmg)
    {
        life = life - dmg;
        check_if_life();
    }

    public void takedmg(info action)
    {
        
        // A unit hitting itself is ignored only while alive. A dead unit passes this check, but
        // the dead test further down still blocks the damage.
        if (action == this && !dead)
        {
            return;
        }
        if (dep)
        {
            dep.move_stop();
        }
        Debug.Log("Info takedmg" + gameObject.name);
        // Every component under the root gets use_by_name("hit"); gWeapon acts only on "shoot".
        transform.root.gameObject.BroadcastMessage("use_by_name", "hit", SendMessageOptions.DontRequireReceiver);
        
        if (see_txt) {
            GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("txt_dmg"), this.transform.position, Quaternion.identity);

            if (bot)
            {
                // When the victim is a bot and see_txt is on, the shared multiplier becomes
                // inweapon + 1: inweapon 2 triples the damage below. The value stays set on
                // GameManager afterwards.
                GameManager.me.factor_degat_multiple = (GameManager.me.inweapon + 1);
            }
            // The number shown is pow_atk plus a random 25 to 49, not the life actually removed
            // below.
            float add = action.pow_atk + Random.Range(25, 50);
            easy.me.Calcul_dmg(add);
            go.GetComponent<txtdmg>().st = GameManager.me.txt_int(add);
            if (GameManager.me.factor_degat_multiple != 1)
            {
                go.GetComponent<txtdmg>().boost = true;
            }
        }
        
        
        if (invu == false)
        {
            if (dead == false)
            {
                // Further hits are ignored until after_hit clears invu 0.1 s later.
                invu = true;
                // pow_atk 5 with multiplier 3 removes 15 life.
                life = life - action.pow_atk * GameManager.me.factor_degat_multiple;
                // Each accepted hit adds 10 energy, capped at 100.
                Energie = Mathf.Clamp(Energie + 10, 0, 100);
                if (!bot)
                {

                    // For the player, the GameManager life loses the raw pow_atk, without the
                    // multiplier.
                    GameManager.me.life = GameManager.me.life - action.pow_atk;
                }

                if (meca != null)
                {
                    if (meca.isInitialized)
                    {
                        int state = meca.GetCurrentAnimatorStateInfo(0).fullPathHash;
                        // The hit flag is set only when the base layer is not already in its hit
                        // state.
                        if (state != Animator.StringToHash("Base Layer.hit"))
                        {
                            meca.SetBool("hit", true);
                        }
                    }

                }

                check_if_life();
                Invoke("after_hit", 0.1f);
            }
        }
    }

    public void check_if_life()
    {
        if (life <= 0)
        {
            // The dead flag makes the death sequence run only once.
            if (dead == false)
            {
                if (end_on_dead)
                {
                    easy.me.finish(name + " End ");
                }
                dead = true;

                transform.root.tag = "Untagged";
                gameObject.transform.root.gameObject.BroadcastMessage("Set_dead", true, SendMessageOptions.DontRequireReceiver);

                if (meca != null)
                {
                    if (meca.isInitialized)
                    {
                        meca.SetBool("dead", true);
                    }
                }

                // Only rigidbodies on this object and its children are stopped.
                Rigidbody[] allrigidbody = gameObject.GetComponentsInChildren<Rigidbody>();
                foreach (Rigidbody body in allrigidbody)
                {
                    body.velocity = Vector3.zero;
                    body.angularVelocity = Vector3.zero;
                }

                if (gameObject.GetComponent<NavMeshAgent>() != null)
                {
                    gameObject.GetComponent<NavMeshAgent>().Stop();
                    Destroy(gameObject.GetComponent<NavMeshAgent>());
                }
                if (gameObject.GetComponent<CapsuleCollider>() != null)
                {
                    Destroy(gameObject.GetComponent<CapsuleCollider>());
                }
                if (gameObject.GetComponent<deplace>() != null)
                {
                    Destroy(gameObject.GetComponent<deplace>());
                }
                if (gameObject.GetComponent<cible>() != null)
                {
                    Destroy(gameObject.GetComponent<cible>());
                }
                if (gameObject.GetComponent<MecaBot>() != null)
                {
                    Destroy(gameObject.GetComponent<MecaBot>());
                }
                if (gameObject.GetComponent<MecaMagnitude>() != null)
                {
                    Destroy(gameObject.GetComponent<MecaMagnitude>());
                }

                if (basic != null)
                {
                    if (basic.car != null)
                    {
                        Destroy(basic.car);
                    }
                    if (basic.fake_target != null)
                    {
                        Destroy(basic.fake_target.gameObject);
                    }
                }
                

                // A negative destroy_after keeps the body in the scene.
                if (destroy_after >= 0)
                {
                    Destroy(gameObject.transform.root.gameObject, destroy_after);
                }

                if (bot)
                {
                    // Killing a bot raises the level of the current perso entry; inperso is used
                    // without wrapping.
                    if (GameManager.me.perso.Count > 0)
                    {
                        GameManager.me.perso[GameManager.me.inperso].level++;
                    }
                    // A boss kill sets youwin, adds 2500 to 4999 score, and raises ilvl and
                    // fakeloot; other bots report through bot_dead.
                    if (boss)
                    {
                        easy.me.youwin = true;
                        easy.me.score = easy.me.score + Random.Range(2500, 5000);
                        GameManager.me.ilvl++;
                        GameManager.me.fakeloot++;
                    }
                    else
                    {
                        easy.me.bot_dead();
                    }
                }
            }
        }
    }


    public void Set_Boost(int i)
    {
        
    }

    public void after_hit()
    {
        invu = false;
    }

    // Update is called once per frame
    void Update () {
        // Only team 0 units follow the global selection.
        if (team == 0)
        {
            bool was_selected = select;
            if (easy.me.iam == this.gameObject)
            {
                select = true;
            }
            else
            {
                select = false;
            }

            // On the frame a unit loses selection, its cible targets the newly selected object, if
            // any.
            if (select == false && was_selected == true)
            {
                if (cib != null)
                {
                    Debug.Log("Info have Deselect " + name);
                    if (easy.me.iam != null)
                    {
                        cib.Target = easy.me.iam;
                    }
                }
            }
        }
	}
}
