/*
 * Moves the character on the world x–z plane from the move vector that PlayerInputHandler writes,
 * playing the walk animation and footstep audio while it moves, and turns it smoothly toward the
 * direction of travel.
 */
using JetBrains.Annotations;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public int playerIndex;
    public Vector2 move;
    [HideInInspector]
    public Vector2 rotate;
    public float speed = 1;
    public float turnSpeed = 4;
    [HideInInspector]
    public float normalSpeed = 1;
    public float slowSpeed = 1;
    Vector3 previousPoint = Vector3.zero;
    [HideInInspector]
    public bool keyboardAndMouseScheme;
    private Camera mainCamera;
    public Transform anchor;
    public Animator walkAnim;
    private AudioSource sound;
    void Start()
    {
        mainCamera = FindObjectOfType<Camera>();
        sound = GetComponent<AudioSource>();
        // The inspector speed becomes normalSpeed, the value InteractionManager restores the witch
        // to after slowing her.
        normalSpeed = speed;
    }
    private void FixedUpdate()
    {
        transform.Translate(new Vector3(move.x, 0, move.y) * speed * Time.deltaTime, Space.World);
        if (move.x != 0 || move.y != 0)
        {
            walkAnim.Play("Walk");
            sound.enabled = true;
        }
        else
        {
            walkAnim.Play("Default");
            sound.enabled = false;
        }
        if (move.x == 0 && move.y == 0)
        {
            
            return;
        }
        // Atan2(x, y) gives the yaw from the forward axis: move (1,0) yields 90 degrees, facing
        // +x; the return above avoids turning toward a zero vector.
        float angle = Mathf.Atan2(move.x, move.y);
        Quaternion dir = Quaternion.Euler(0, angle * Mathf.Rad2Deg, 0);
        // Each step covers turnSpeed times the frame time of the remaining angle, so turning slows
        // as it nears the target.
        transform.rotation = Quaternion.Lerp(transform.rotation, dir, Time.deltaTime * turnSpeed);
    }
}
