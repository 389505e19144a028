/*
 * Adds a random bonus of 150 to 299 to the shared score when this object touches a Finish-tagged
 * object, and to score_distance when it touches a MainCamera-tagged object. Triggers and
 * collisions count the same way.
 */
using UnityEngine;
using System.Collections;

public class hit : MonoBehaviour {
	public float Life = 5;
	// Use this for initialization
	void Start () {
    }

    // Update is called once per frame
    void Update () {
	
	}

    IEnumerator after()
    {
        yield return new WaitForSeconds(5);
    }

    void OnTriggerEnter(Collider Other)
	{
        if (Other.gameObject.tag == "Finish")
        {
            // Random.Range with ints excludes the upper bound, so the bonus is 150 to 299.
            easy.me.score = easy.me.score + Random.Range(150, 300);

        }

        if (Other.gameObject.tag == "MainCamera")
        {
            easy.me.score_distance = easy.me.score_distance + Random.Range(150, 300);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Finish")
        {
            easy.me.score = easy.me.score + Random.Range(150, 300);

        }

        if (collision.gameObject.tag == "MainCamera")
        {
            easy.me.score_distance = easy.me.score_distance + Random.Range(150, 300);
        }
    }
}
