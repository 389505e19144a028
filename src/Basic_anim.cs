using UnityEngine;

/// <summary>
/// A character's animation state: whether it can move, what it faces, its controller and aim.
/// </summary>
public class Basic_anim : MonoBehaviour
{
    public bool can_move;
    public GameObject Target;
    public CharacterController car;
    public Transform fake_target;
}
