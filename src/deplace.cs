/*
 * Moves a character from input or toward the Target of the root's cible component. Start gathers
 * the optional components, and with a NavMeshAgent starts a once-a-second navaction that steers
 * the agent to that Target. Each LateUpdate, non-hero agents get speed 0 or the saved speed from
 * info.stop, while heroes and living agentless characters run move(). move() turns input or the
 * target's bearing into a forward velocity, applies it through the CharacterController or agent,
 * and mirrors the point on hit_pos.
 */
using UnityEngine;
using UnityEngine.UI;

public class deplace : MonoBehaviour
{
    private info inf;
    cible cib;
    public Transform hit_pos;
    float bh,bv;
    private void Start()
    {
        // Without an assigned hit_pos, an empty object named after this one is created so move()
        // has a transform to write to.
        if(hit_pos == null)
       {
            hit_pos = new GameObject().transform;
            hit_pos.name = "HIT_Player"+name;
       }
        // cible must sit on the root itself, while info may be on any child of the root.
        cib = transform.root.GetComponent<cible>();
        inf = transform.root.GetComponentInChildren<info>();
        if (meca == null && gameObject.GetComponentInChildren<Animator>() != null)
        {
            meca = gameObject.GetComponentInChildren<Animator>();
        }
        if (meca != null && mecaOverrideController != null)
        {
            meca.runtimeAnimatorController = mecaOverrideController;
        }
        if (gameObject.GetComponent<Rigidbody>() != null)
            {
                rig = gameObject.GetComponent<Rigidbody>();
            }
            if (gameObject.GetComponentInChildren<CharacterController>() != null)
            {
                car = gameObject.GetComponentInChildren<CharacterController>();
            }
            if (gameObject.GetComponentInChildren<NavMeshAgent>() != null)
            {
                nav = gameObject.GetComponentInChildren<NavMeshAgent>();
            }
            if (gameObject.GetComponentInChildren<SkinnedMeshRenderer>() != null)
            {
                skin = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            }
        iam = inf.iam;
        if (nav != null)
        { 
            InvokeRepeating("navaction", 1f, 1f);
            // The agent's speed is saved to be restored after a stop.
            last_speed = nav.speed;
        }
    }
    public void navaction()
    {
        // Skipped while move_stop's pause holds, so the pause isn't cut short by a new
        // destination.
        if (!stop)
        {
            if (cib.Target != null)
                if (nav != null && cib != null && cib.Target != null && !stop)
                {
                    nav.SetDestination(cib.Target.transform.position);
                }
        }
    }

    private void LateUpdate()
    {
        // Speed is reapplied every frame, so clearing info.stop restores the speed saved in Start.
        if (!heros && nav)
        {
            if (inf.stop)
                nav.speed = 0;
                else
                nav.speed = last_speed;
        }
        
        if (heros)
        {
            move();
        }

        if (!nav && !inf.dead)
           {
           
            move();
        }
    }
    [Header("Script")]
    
    private Animator meca;
	private CharacterController car;
    private NavMeshAgent nav;
    private Rigidbody rig;
	private SkinnedMeshRenderer skin;
	private AnimatorOverrideController mecaOverrideController;

    public int iam;
    public float boost;

    public float speed_rotation;
    public bool automatique;
    public bool heros;
    public bool stop;
    float last_speed;

    public float hit_ground_distance;
    public bool OnGroud;
    public float last_ground_hit;
    public float lerpSpeed;

    public Vector3 surfaceNormal;

    public Vector3 directionVector;

    public Vector3 new_velocity;
    public Vector3 velocity;
    /// <summary>
    /// x is the current speed and y the top speed it eases toward in move().
    /// </summary>
    public Vector3 max_speed;

    /// <summary>
    /// Heroes and characters without an agent ignore this; others halt for 0.35 s, after which
    /// after() restores the saved speed.
    /// </summary>
    public void move_stop()
    {
        if (heros || !nav)
        {
            return;
        }
        Debug.Log("move_stop");
        // The agent halts at once, and the stop flag blocks navaction until after() runs 0.35 s
        // later.
        nav.Stop();
        Invoke("after",0.35f);
        nav.speed = 0;
            stop = true;

    }

    public void after()
    {
        nav.Resume();
            stop = false;
            nav.speed = last_speed;
    }

    public void move()
    {

        // Three input sources are summed, so two at full tilt give 2, which later scales boost.
        bh = easy.me.inpot[iam].h + ETCInput.GetAxis("Horizontal") + Input.GetAxis("Horizontal");
        bv = -easy.me.inpot[iam].v + ETCInput.GetAxis("Vertical") + Input.GetAxis("Vertical");

        // Automatic mode replaces the input: walk forward until within zone_aggro of the Target,
        // then both axes are 0.
        if (automatique)
        {
            if (cib.Target == null) return;
            bv = 1;
            if (cib.target_distance < zone_aggro)
            {
                bv = 0;
            }
            float maxAngularSpeed = 5;
            // Local coordinates give the bearing; local (1, 0, 1) gives 45 degrees, so bh becomes
            // 1.
            Vector3 relative = transform.InverseTransformPoint(cib.Target.transform.position);
            float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
            // The angle is scaled by 5 then clamped, so any target more than 0.2 degrees off-axis
            // gets a full turn input of 1 or -1.
            bh = Mathf.Clamp(angle * maxAngularSpeed, -1, 1);
            if (cib.target_distance < zone_aggro)
            {
                bh = 0;
            }
            else
            {
                lookme(cib.Target);
            }
        }
        else
        {
            // Zero input is skipped; otherwise the facing is the input heading plus the main
            // camera's yaw, so pushing forward faces where the camera looks.
            if (Mathf.Abs(bh) + Mathf.Abs(bv) != 0)
            {
                directionVector = new Vector3(bh,0, bv);
                Quaternion directionQuaternion = Quaternion.LookRotation(directionVector);
                Vector3 newRotation = directionQuaternion.eulerAngles + new Vector3(0, Camera.main.gameObject.transform.eulerAngles.y, 0);

                transform.eulerAngles = newRotation;
            }

        }

        // A fixed downward step per frame, not an accumulating fall speed.
        Vector3 fall = Vector3.zero;
        fall.y -= 9.6f * Time.deltaTime;

        // With input, speed covers deltaTime * 10 of the gap to max_speed.y each frame, about a
        // sixth at 60 fps; without input it drops to 0 at once.
        if (Mathf.Abs(bh) + Mathf.Abs(bv) != 0)
        {
            max_speed.x = Mathf.Lerp(max_speed.x, max_speed.y, Time.deltaTime * 10);
        }
        else
        {
            max_speed.x = 0;
        }



        new_velocity = transform.forward * (max_speed.x + boost * (Mathf.Abs(bh) + Mathf.Abs(bv))) * Time.deltaTime;

        velocity = Vector3.Lerp(velocity, new_velocity, Time.deltaTime * 20);

        // Only the CharacterController is moved directly; an agent is sent to the displaced point
        // instead.
        if (car != null)
            car.Move(fall + velocity);
        if (nav != null)
            nav.SetDestination(this.transform.position + fall + velocity);
       
        hit_pos.position = transform.position + fall + velocity;
    }
    public float zone_aggro = 2;
    public float hit_ground_distance_set_bool=2;
    /// <summary>
    /// The turn is flattened to the ground plane and eased by speed_rotation * deltaTime each
    /// frame.
    /// </summary>
    public void lookme(GameObject target)
    {

        if(target != null)
        {
            Vector3 direction = target.transform.position - this.transform.position;
            direction.y = 0;
            Quaternion quaternion = Quaternion.LookRotation(direction);
            transform.rotation = Quaternion.Lerp(transform.rotation, quaternion, Time.deltaTime * speed_rotation);
        }
    }
    /// <summary>
    /// Casts 0.5 units forward from 0.35 above the pivot, ignoring only this object's layer, and
    /// returns the hit object or null.
    /// </summary>
    public GameObject hit_forward()
    {
        RaycastHit hit;
        int layerMask = 1 << gameObject.layer; layerMask = ~layerMask;
        Vector3 origin = transform.position;
        origin.y += 0.35f;
        if (Physics.Raycast(origin, transform.forward, out hit, 0.5f, layerMask))
        {
            surfaceNormal = Vector3.Lerp(surfaceNormal, hit.normal, lerpSpeed * Time.deltaTime);
            
            return hit.collider.gameObject;
        }
       
        return null;
    }

    public void hit_ground()
    {

        RaycastHit hit;
        int layerMask = 1 << gameObject.layer; layerMask = ~layerMask;
        
        Debug.DrawLine(transform.position + transform.up * 5, transform.position - transform.up * 5, Color.green, 1);

        // The stored distance includes the 5-unit start offset; a hit within
        // hit_ground_distance_set_bool sets OnGroud, eases surfaceNormal and stamps
        // last_ground_hit.
        if (Physics.Raycast(transform.position + transform.up * 5, -transform.up, out hit, 100))
        {
            hit_ground_distance = hit.distance;
            if (hit.distance > hit_ground_distance_set_bool)
            {
                OnGroud = false;
            }
            else
            {
                surfaceNormal = Vector3.Lerp(surfaceNormal, hit.normal, lerpSpeed * Time.deltaTime);
                last_ground_hit = Time.time;
                
                OnGroud = true;
            }
        }
        else
        {
            OnGroud = false;
        }
    }

    void MoveOrientation(float angle)
    {
        // Sets an absolute yaw about world up, through the Rigidbody found in Start when there is
        // one.
        Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.up);
        if (rig != null)
        {
            rig.MoveRotation(rotation);
        }
        else
        {
            transform.rotation = rotation;
        }
    }

    void MovePosition(Vector3 worldPos)
    {
        if (rig != null)
        {
            rig.MovePosition(worldPos);
        }
        else
        {
            transform.position = worldPos;
        }

    }
}
