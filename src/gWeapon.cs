/*
 * A weapon that fires copies of missile from shoot_pos. It fires every Update while shoot is set,
 * and 0.3 s after use_by_name("shoot"). Start resolves shoot_pos, caches the info and cible from
 * the same root, picks the missile prefab by info.iam, and sets taged to the opposing tag.
 * oneshoot aims at the cible target, creates and configures the gMissile, counts ammunition with a
 * reload delay, and plays a random sound and the muzzle effect.
 */
using UnityEngine;
using System.Collections;

public class gWeapon : MonoBehaviour
{
    public GameObject shoot_pos;
    public GameObject missile;
    public GameObject instan;
    public GameObject target;
    /// <summary>
    /// Time.time must pass this value before a shot, so the first shot comes no earlier than 0.75 s
    /// of game time.
    /// </summary>
    public float nextFire = 0.75f;
    public float fireRate = 0.75f;
    public int atk = 1;
    public float speed = 10f;

    public bool shoot;
    public bool homming;

    public GameObject effect;
    public AudioClip[] sound;
    public string taged;

    public GameObject obj_effect;
    public Transform hand;
    public GameObject root;

    cible cib;
    public GameObject[] missiles;
    [Header("Recharge")]
    int munition;
    /// <summary>
    /// -1 means unlimited: munition is never decremented and never reaches 0.
    /// </summary>
    public int munition_max = -1;
    public float timeRecharge;

    public info inf;


    void Start()
    {
        root = transform.root.gameObject;
       
        munition = munition_max;
        if (shoot_pos == null)
        {
            shoot_pos = this.gameObject;
        }

        
        if (effect != null)
        {
            obj_effect = Instantiate(effect, shoot_pos.transform.position, shoot_pos.transform.rotation) as GameObject;

            obj_effect.transform.parent = shoot_pos.transform;

            // The muzzle effect is hidden 0.15 s after Start; oneshoot turns it back on for each
            // shot.
            StartCoroutine("next_frame");

        }

        inf = gameObject.transform.root.GetComponentInChildren<info>();

        cib = gameObject.transform.root.GetComponentInChildren<cible>();
        if (inf != null)
        {
            if(missiles.Length > 0)
            {
                // Wraps iam onto the array: iam 5 with 3 missiles picks index 2.
                missile = missiles[inf.iam % missiles.Length];
            }
            
        }
        // Only the hum and orc tags set taged; any other tag leaves it as set in the inspector.
        if (gameObject.tag == "hum")
        {
            taged = "orc";
        }
        else if (gameObject.tag == "orc")
        {
            taged = "hum";
        }
        
    }

    public void use_by_name(string use_name)
    {
        if (use_name == "shoot")
        {
            Invoke("oneshoot", 0.3f);
        }
    }
    public void oneshoot()
    {
        if (Time.time > nextFire)
        {
            // Uses cib from Start without a null check. A null cible Target keeps whatever target
            // was used last.
            if (cib.Target != null)
            {
                target = cib.Target;
            }
            if (target != null)
            {
                transform.LookAt(target.transform.position);
            }
            if (munition_max != -1)
            {
                munition--;
            }
            // Next shot time: fired at t = 10 with fireRate 0.75, the next is allowed after 10.75.
            nextFire = Time.time + fireRate;
            GameObject go = (GameObject)GameObject.Instantiate(missile, shoot_pos.transform.position, shoot_pos.transform.rotation);
            go.SetActive(true);
            if (instan != null)
            {
                GameObject spark = Instantiate(instan, shoot_pos.transform.position, shoot_pos.transform.rotation) as GameObject;
                spark.transform.SetParent(shoot_pos.transform);
                Destroy(spark, 1f);
            }

            // Fields are set after SetActive, but before the missile's first Update and before its
            // Start coroutine clears homming.
            if (go.GetComponent<gMissile>() != null)
            {
                go.GetComponent<gMissile>().speed = speed;
                go.GetComponent<gMissile>().atk = atk;
                go.GetComponent<gMissile>().root = root;
                go.GetComponent<gMissile>().homming = homming;
                go.GetComponent<gMissile>().target = target;
                if (inf != null)
                {
                    go.GetComponent<gMissile>().mono = inf;
                }
            }
            
            // An empty clip adds the recharge delay and is refilled.
            if (munition == 0)
            {
                // Example: munition_max 3, fireRate 0.75 and timeRecharge 2. The third shot at t =
                // 10 sets nextFire to 12.75.
                nextFire = nextFire + timeRecharge;
                munition = munition_max;
            }

            if (sound.Length > 0)
            {
                int r = Random.Range(0, sound.Length);
                // Needs an AudioSource on this same object whenever sound has entries.
                gameObject.GetComponent<AudioSource>().clip = sound[r];
                gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.1f);
                gameObject.GetComponent<AudioSource>().Play();

            }

            if (obj_effect != null)
            {
                obj_effect.SetActive(true);
            }
            // Every missile is removed after 5 s if nothing destroyed it earlier.
            Destroy(go, 5);
        }
    }

    IEnumerator next_frame()
    {
        yield return new WaitForSeconds(0.15f);

        obj_effect.SetActive(false);
    }

    void Update()
    {
        if (Time.time > nextFire && shoot)
        {

            oneshoot();


        }
    }
}
