/*
 * A spawner. After 0.01 s, Start may create one child from the GameManager perso or car lists; the
 * flags are checked in order, so incar overrides random_car, which overrides random_perso, which
 * overrides inperso. When Active_Obj is set, Start activates one random entry of obj. Seven
 * seconds later, if onstarting is set, it either places loot once at Respawn points by level or
 * starts a repeating wave loop. OnEnable can create a single random child, and OnDisable destroys
 * the objects tracked by the wave loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class instance_Random : MonoBehaviour {
	public GameObject[] obj;
    public bool onstarting = true;
    public int count;
    public bool ByIlvl;
    public bool onenab;
    public bool instance_one;

    public List<GameObject> spawn;
    public bool incar;
    public bool inperso;
    public bool inweapon;

    public bool random_perso;
    public bool random_car;
    public bool random_inwepaon;

	// Use this for initialization
	IEnumerator Start () {
        yield return new WaitForSeconds(0.01f);
        GameObject now_obj = null;
        if (inperso)
        {
            // Modulo wraps the index: inperso 5 with 3 entries picks entry 2.
            now_obj = GameManager.me.perso[GameManager.me.inperso % GameManager.me.perso.Count].iam;
        }
        if (random_perso)
        {
            now_obj = GameManager.me.perso[Random.Range(0, GameManager.me.perso.Count)].iam;
        }
        if (random_car)
        {
            now_obj = GameManager.me.car[Random.Range(0, GameManager.me.car.Count)].iam;
        }
        if (incar)
        {
            now_obj = GameManager.me.car[GameManager.me.incar % GameManager.me.car.Count].iam;
        }

        if (now_obj != null)
        {
            GameObject go = (GameObject)GameObject.Instantiate(now_obj, this.transform.position, this.transform.rotation);
            go.transform.parent = this.transform;
            go.SetActive(true);
        }

        if (Active_Obj)
        {
            obj[Random.Range(0, obj.Length)].SetActive(true);
        }
        // Loot by level, or else the waves, start 7 seconds after start, and only if onstarting is set.
        yield return new WaitForSeconds(7);
        if(!onstarting)
        {
            yield break;
        }

        if (ByIlvl)
        {
            bylvl();
        }
        else
        {
            intance();
        }
	}

    public bool checkzone()
    {
        // True while a Finish-tagged object, such as one of the last wave, is within 10 units.
        bool found = false;

        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 10);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            // Any matching collider sets found; the loop does not stop early.
            if (hitColliders[i].gameObject.tag == "Finish")
            {
                found = true;
            }


        }

        return found;
    }

    public bool check_distance;

    public bool instance_seulement_un;

    public bool Active_Obj;

    public void OnEnable()
    {
        if(!onenab)
        {
            return;
            
        }
        if (instance_seulement_un)
        {
            intance_only();
        }
       
    }

    public void OnDisable()
    {
        // Only wave objects from intance are in list_obj; children made by intance_only are not
        // removed here.
        for(int i = 0; i < list_obj.Count; i++)
        {
            Destroy(list_obj[i]);
        }
        list_obj.Clear();
    }

    public List<GameObject> list_obj;
    void intance_only()
    {
        GameObject go = (GameObject)GameObject.Instantiate(obj[Random.Range(0, obj.Length)], this.transform.position, this.transform.rotation);
        go.transform.SetParent(transform);
    }
	void intance()
	{
        // Spawned objects are tagged Finish, so a wave still within 10 units blocks the next one.
        if (!checkzone())
        {
            for (int i = 0; i < count; i++)
            {
                // count objects, each picked at random from obj and placed at this spawner, not
                // parented.
                GameObject go = (GameObject)GameObject.Instantiate(obj[Random.Range(0, obj.Length)], this.transform.position, this.transform.rotation);
                go.tag = "Finish";
                list_obj.Add(go);
            }
        }
        // Reschedules itself every 1.5 to 7.5 s, whether or not this round spawned anything.
        Invoke("intance", Random.Range(1.5f, 7.5f));
	}

	void bylvl()
	{
        int ilvl = GameManager.me.ilvl;

        List<GameObject> spawns_point = GameObject.FindGameObjectsWithTag("Respawn").ToList();
        
        // The loot count is drawn once, between 3 and 6.
        int loot_count = Random.Range(3, 7);
        for (int i = 0; i < loot_count; i++)
        {
            // Each loot picks its own Respawn point, so two loots can share one point.
            int loot_spawn = Random.Range(0, spawns_point.Count);
            // The item index is within ilvl ± 10, from ilvl - 10 up to ilvl + 9, clamped to the
            // catalogue: ilvl 3 gives -7 to 12, raised to at least 0.
            int item = Random.Range(ilvl - 10, ilvl + 10);
            item = Mathf.Clamp(item, 0, invo.me.all.Count - 1);
            // The chosen obj prefab must carry a SpriteRenderer and a PlayerLoot component.
            GameObject go = (GameObject)Instantiate(obj[Random.Range(0, obj.Length)], spawns_point[loot_spawn].transform.position, Quaternion.identity);
            go.GetComponent<SpriteRenderer>().sprite = invo.me.all[item].GetComponent<Loot>().icon;
            go.GetComponent<PlayerLoot>().iam = invo.me.all[item].GetComponent<Loot>().id;
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
