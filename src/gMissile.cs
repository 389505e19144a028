/*
 * A projectile that moves along its forward axis at speed each frame. It can follow a one-second
 * height curve, and it can steer toward target for its first 0.25 s, because Start clears homming
 * after that. Its height is always set to h, so without useY it flies at height 0. gWeapon fills
 * in speed, atk, root, homming, target and mono right after it creates the missile. On a collision
 * (when colli is set) or a trigger hit, it damages the other object, spawns prefab_destroy and
 * removes itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class gMissile : MonoBehaviour
{
    public float speed;
    public int atk;
    public GameObject root;
    public bool homming;
    public GameObject target;
    public GameObject send;
    public info mono;
    public int Easy_Particle;
    public bool Send_takedmg;
    public bool Explo_send_takedmg;
    public bool useY;
    public AnimationCurve curvey = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.5f, 3.5f), new Keyframe(1f, 0f));
    float flight_time;

    public GameObject prefab_destroy;
    public bool colli;
    public bool active;

    System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(0.25f);
        // Homing lasts only this first 0.25 s; gWeapon sets homming right after instantiation,
        // before this wait ends.
        homming = false;
    }
    // Update is called once per frame
    void Update()
    {
        flight_time += Time.deltaTime;
        float h = 0;
        if(useY)
        {
            // flight_time is clamped to 0..1, so the arc height follows the curve for one second;
            // with the default curve it peaks at 3.5 at 0.5 s and then stays at 0.
            h = curvey.Evaluate(Mathf.Clamp01(flight_time));
        }
        Vector3 newpos = transform.position + transform.forward * speed * Time.deltaTime;
        newpos.y = h;
        transform.position = newpos;

        if(homming && target != null)
        {
            // The lerp factor is 35 * deltaTime: about 0.58 per frame at 60 fps. Above about 0.029
            // s per frame it exceeds 1, Lerp clamps it, and the missile snaps to face the target.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(target.transform.position - transform.position), 35 * Time.deltaTime);
        }

    }
    void OnDestroy()
    {
        Debug.Log("Missile Destroy");
    }

    public void OnCollisionEnter(Collision other)
    {
        if (colli)
        {
            Debug.Log("Missile other" + other.gameObject.name);
            if (prefab_destroy != null)
            {
                GameObject effect = (GameObject)GameObject.Instantiate(prefab_destroy, gameObject.transform.position, Quaternion.identity);
                GameObject.Destroy(effect, 2);

                GameObject.Destroy(gameObject);
            }
            // Only objects whose tag differs from the missile's own tag get takedmg with the
            // shooter's info.
            if (other.gameObject.tag != gameObject.tag)
            {
                other.gameObject.SendMessage("takedmg", mono, SendMessageOptions.DontRequireReceiver);

                GameObject.Destroy(gameObject);
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        // active is set only after a direct info hit below. Later trigger entries during the 0.2 s
        // before destruction return here without dealing damage again.
        if(active)
        {
            return;
        }
        // The info under the other object's root is compared with mono, so the shooter's own body
        // is not damaged.
        if (other.gameObject.transform.root.GetComponentInChildren<info>() != null && other.gameObject.transform.root.GetComponentInChildren<info>() != mono)
        {
            other.gameObject.BroadcastMessage("hits", SendMessageOptions.DontRequireReceiver);

            other.gameObject.transform.root.GetComponentInChildren<info>().takedmg(mono);
            active = true;
            Destroy(gameObject,0.2f);
        }

        if (Explo_send_takedmg)
        {
            // The radius is 15. Bodies are deduplicated, so a rigidbody with several colliders in
            // range gets one message.
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, 15);
            List<Rigidbody> bodies = new List<Rigidbody>();

            foreach (Collider c in hitColliders)
            {
                if (c.attachedRigidbody != null && !bodies.Contains(c.attachedRigidbody))
                {
                    bodies.Add(c.attachedRigidbody);
                }

            }
            foreach (Rigidbody hit in bodies)
            {

                // Bodies under the shooter's root are skipped.
                if (hit.transform.root.gameObject != root)
                {
                    hit.gameObject.SendMessage("takedmg", mono, SendMessageOptions.DontRequireReceiver);
                }

            }
        }
        if (Send_takedmg)
        {
            other.gameObject.SendMessage("takedmg", mono, SendMessageOptions.DontRequireReceiver);
        }

        if (prefab_destroy != null)
        {
            Debug.Log(" Missile OnTriggerEnter");
            GameObject effect = (GameObject)GameObject.Instantiate(prefab_destroy, gameObject.transform.position, Quaternion.identity);
            GameObject.Destroy(effect, 2);
            GameObject.Destroy(gameObject, 0);
        }
    }
}
