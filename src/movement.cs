/*
 * Moves a CharacterController across the XZ plane using the Player.Move input action. Update
 * stores the 2D input only for keyboard controllers. FixedUpdate turns that input into a
 * direction, scaled by speed, and moves the controller.
 */
using UnityEngine;
using TMPro;


public class Movement : MonoBehaviour
{


    public enum controllerType
    {
        keyboard, handheld
    }

    public controllerType thisControllerType;
    public float speed;


    private CharacterController controller;
    private PlayerControls controls;
    private Vector3 direction;

    float horizontal;
    float vertical;
    private Camera mainCamera;

    private void Awake()
    {
        controls = new PlayerControls();
        controls.Enable();

    }

    void Start()
    {
        controller = GetComponent<CharacterController>();
        mainCamera = FindObjectOfType<Camera>();

    }

    void Update()
    {
        if (thisControllerType == controllerType.keyboard)
        {
            Vector2 input = controls.Player.Move.ReadValue<Vector2>();
            horizontal = input.x;
            vertical = input.y;
        }
    }

    void FixedUpdate()
    {
        direction = new Vector3(horizontal, 0f, vertical);



        // This is a dead zone: input of (0.05, 0.05) has magnitude of about 0.07, so it causes no
        // movement.
        if (direction.magnitude >= 0.1f)
        {
            controller.Move(direction * speed * Time.deltaTime);
        }
    }

}
