/*
 * A grenade thrown by a DOTween jump to target, with height hauteur, over durer seconds. During
 * the jump its BoxCollider and gravity are off. At two-thirds of durer, stop re-enables both and
 * kills the tween so physics finishes the fall. At durer, boom plays effects, sends takethis(50)
 * to colliders in range, pushes rigidbodies away, and destroys the grenade after 3 s.
 */
using UnityEngine;
using DG.Tweening;

using System.Collections.Generic;

public class ggrenade : MonoBehaviour
{
    public Vector3 velo;
    Vector3 last_pos;
    public float hauteur = 5;
    public float durer = 2;
    public float explosionForce = 15f;
    public bool start;
    public int easyparty = -1;
    public Vector3 target;
    public float SizeExplosion = 5;
    public GameObject sfx;
    public Sonnore son;
    public Collider box;
    public Rigidbody rig;
    public Sequence my;

    public void boom()
    {
        if (sfx != null)
        {
            GameObject go = (GameObject)Instantiate(sfx, transform.position, Quaternion.identity);
            Destroy(go, 5);
        }

        if (easyparty != -1)
        {
            easy.me.Draw_Particule(transform);
        }
        Sonman.me.play_sound(son, transform.position);
        Destroy(gameObject, 3);

        // factor doubles radius, force and upward modifier: SizeExplosion 5 and explosionForce 15
        // give radius 10, force 30 and upward modifier 2.
        float factor = 2;
        float Size = SizeExplosion * factor;
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, Size);

        List<Rigidbody> bodies = new List<Rigidbody>();

        foreach (Collider c in hitColliders)
        {
            // Sent per collider, so an object with several colliders in range gets 50 once for
            // each of them.
            c.gameObject.SendMessage("takethis", 50f, SendMessageOptions.DontRequireReceiver);
            if (c.attachedRigidbody != null && !bodies.Contains(c.attachedRigidbody))
            {
                bodies.Add(c.attachedRigidbody);
            }

        }
        foreach (Rigidbody hit in bodies)
        {

            hit.AddExplosionForce(explosionForce * factor, transform.position, Size, 1.0f * factor, ForceMode.Impulse);
        }
    }

    public void stop()
    {
        box.enabled = true;
        rig.useGravity = true;
        my.Kill();
    }

    public void Start()
    {
        box = gameObject.GetComponent<BoxCollider>();
        rig = gameObject.GetComponent<Rigidbody>();

        rig.useGravity = false;
        box.enabled = false;

        DOTween.Init();
        my = DOTween.Sequence();
        my.Append(transform.DOJump(target, hauteur, 1, durer));

        my.SetEase(Ease.Linear);

        my.SetLoops(0);

        my.Play();
        Invoke("boom", durer);
        // With durer 2, physics takes over at about 1.33 s and the explosion comes at 2 s.
        Invoke("stop", (durer / 3) * 2);
    }

    void Update()
    {
    }
}
