using UnityEngine;

 /// <summary>
 /// Also runs in the editor, so placing it in a scene snaps the object to the ground once.
 /// </summary>
 [ExecuteInEditMode]
public class hitdown : MonoBehaviour {
    public bool ready;
	// Use this for initialization
	void Start () {
        // ready is serialized, so once set the snap is not repeated on later loads or play.
        if (ready == false)
        {
            ready = true;
            RaycastHit hit;
            // Casts 5000 units down; with no hit the object stays where it is.
            if (Physics.Raycast(transform.position, Vector3.down, out hit, 5000))
            {
                transform.position = hit.point;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
