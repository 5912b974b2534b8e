/*
 * Moves and turns the player each frame from raw input axes, with two modes picked by the state
 * that the ThirdPersonCamera on freeCam1 reports. In lock-on mode the CharacterController is
 * switched off and the transform is moved directly along freeCam2's flattened axes, keeping a
 * minimum distance to the locked target. In the other states the CharacterController moves along
 * freeCam1's flattened axes and the body turns toward the movement vector. Animator direction
 * floats follow the input, the public Zero methods reset walkOK and animator floats, and trigger
 * contacts tagged Home1, Home2 and Home3 are forwarded to the GameManager.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private float moveSpeed;
    public static bool firstPersonOK = false;
    public bool walkOK = false;
    public AudioClip footSound;
    public AudioClip footSound2;
    public float rotateSpeed2;
    private bool inField;
    PlayerAction playerA;
    GameObject player;
    private float h;
    private float v;
    private float r;
    /// <summary>
    /// Degrees per second of yaw per unit of the Horizontal2 axis, used only in lock-on mode.
    /// </summary>
    private float rotateSpeed = 350f;
    private float gravity = 10f;

    public GameObject freeCam1;
    public GameObject freeCam2;
    Transform camPos;
    Vector3 Camforward;
    Vector3 Camforward2;
    Vector3 ido;
    Animator anim;
    CharacterController controller;
    ThirdPersonCameraWithLockOn.ThirdPersonCamera thirdC;
    ThirdPersonCameraWithLockOn.ThirdPersonCamera.CamStates camstate;
    GameObject gameManager;
    GameManager manager;
    Rigidbody rigid;
    Camera freeC;
    GameObject lockOnTarget;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Update dereferences manager and thirdC every frame, so the object named GameManager and
        // freeCam1's camera script must exist when Start runs.
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        player = GameObject.FindGameObjectWithTag("Player");
        controller = GetComponent<CharacterController>();
        controller.enabled = true;
        freeC = freeCam1.GetComponent<Camera>();
        anim = GetComponent<Animator>();
        camPos = freeCam1.transform;
        camPos2 = freeCam2.transform;
        playerA = GetComponent<PlayerAction>();
        thirdC = freeCam1.GetComponent<ThirdPersonCameraWithLockOn.ThirdPersonCamera>();
    }

    Vector3 velocity;
    private AudioSource audioSource;
    private Transform camPos2;
    bool attackIn1 = false;
    bool attackIn2 = false;
    /// <summary>
    /// Cooldown flag shared by the Home2 and Home3 triggers; ItemDelay clears it.
    /// </summary>
    bool itemDelay = false;

    void Update()
    {
        inField = manager.InField();
        lockOnTarget = thirdC.LockTarget();
        attackIn1 = playerA.AttackIn();
        h = Input.GetAxisRaw("Horizontal");
        v = Input.GetAxisRaw("Vertical");
        r = Input.GetAxisRaw("Horizontal2");

        Vector2 input = new Vector2(h, v);

        // Diagonal input (1, 1) has length about 1.414 and is normalized to about (0.707, 0.707),
        // so diagonals are not faster; zero input sets the direction floats to 0 without damping.
        if (input == Vector2.zero)
        {
            anim.SetFloat("Direction_X", 0f);
            anim.SetFloat("Direction_Y", 0f);
        }
        else if (input.magnitude > 1f)
        {
            input.Normalize();
        }

        camstate = thirdC.CamS();

        if (camstate == ThirdPersonCameraWithLockOn.ThirdPersonCamera.CamStates.LockOn)
        {
            moveSpeed = 10f;
            controller.enabled = false;
            transform.Rotate(0f, r * rotateSpeed * Time.deltaTime, 0f);

            if (h != 0f || v != 0f)
            {
                anim.SetFloat("Direction_Y", input.y, 0.2f, Time.deltaTime);
                anim.SetFloat("Direction_X", input.x, 0.2f, Time.deltaTime);

                // Flattening freeCam2's forward to the ground plane and renormalizing keeps camera
                // pitch from changing speed; full forward input moves 10 units per second.
                Vector3 camF = Vector3.Scale(camPos2.forward, new Vector3(1, 0, 1)).normalized;
                Vector3 ido2 = input.y * camF * moveSpeed + input.x * camPos2.right * moveSpeed;

                // away is true only when this frame's step leaves the player farther from the
                // target than it is now.
                float distance = Vector3.Distance(lockOnTarget.transform.position, transform.position);
                bool away = Vector3.Distance(lockOnTarget.transform.position, transform.position + ido2 * Time.deltaTime) > distance;

                // Movement is applied while farther than 1 unit from the target, or 2 units when the
                // target's exact name is "Troll(Clone)". At or inside that range only a step that
                // takes the player farther from the target is applied.
                if(lockOnTarget.name!="Troll(Clone)")
                {
                    // Example: with a non-Troll target 0.8 units away, a step ending 0.75 away is
                    // blocked and one ending 0.85 away is applied.
                    if (distance > 1f || away)
                    {
                        transform.position += ido2 * Time.deltaTime;
                    }
                }
                if (lockOnTarget.name == "Troll(Clone)")
                {
                    if (distance > 2f || away)
                    {
                        transform.position += ido2 * Time.deltaTime;
                    }
                }

                // velocity.y holds at -1.5 while grounded and otherwise falls by gravity times
                // frame time, e.g. 10 × 0.02 = 0.2 per frame at 50 fps.
                if (inField)
                {
                    if (controller.isGrounded)
                    {
                        velocity.y = -1.5f;
                    }
                    else
                    {
                        velocity.y -= gravity * Time.deltaTime;
                    }

                    ido2.y = velocity.y;
                }
                

                if (h == 0f && v == 0f)
                {
                    Zero2();
                }
            }
        }
        else
        {
            // Only non-zero input re-enables the controller and recomputes ido; with no input ido
            // keeps last frame's value, so on the first idle frame direction below still points
            // the old way before Zero2 clears it.
            if (!(h == 0 && v == 0))
            {
                if (inField == true)
                {
                    moveSpeed = 9f;
                }
                else
                {
                    moveSpeed = 2f;
                }

                walkOK = true;
                controller.enabled = true;
                anim.SetFloat("Direction_X", input.x, 0.2f, Time.deltaTime);
                anim.SetFloat("Direction_Y", input.y, 0.2f, Time.deltaTime);

                camPos = freeCam1.transform;
                Camforward = Vector3.Scale(camPos.forward, new Vector3(1, 0, 1)).normalized;
                ido = input.y * Camforward * moveSpeed + input.x * camPos.right * moveSpeed;

                if (controller.enabled == true)
                {
                    controller.Move(ido * Time.deltaTime);
                }
            }

            Vector3 direction = ido;

            // Outside Free state the body snaps to face the movement only while forward input is
            // held, so backing up or pure strafing keeps the current facing; in Free state it
            // blends by rotateSpeed2 times frame time each frame.
            if (camstate != ThirdPersonCameraWithLockOn.ThirdPersonCamera.CamStates.Free)
            {
                if (direction != Vector3.zero && v > 0f)
                {
                    transform.rotation = Quaternion.LookRotation(direction);
                }
            }
            else
            {
                if (direction != Vector3.zero)
                {
                    Quaternion targetRotation = Quaternion.LookRotation(direction);
                    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotateSpeed2);
                }
            }

            if (h == 0 && v == 0)
            {
                Zero2();
            }
        }
    }

    public bool Land()
    {
        return true;
    }


    /// <summary>
    /// Plays footSound in the field and footSound2 elsewhere, using the inField value from the
    /// latest Update, as a one-shot at 0.2 volume at the player's position.
    /// </summary>
    public void FootP()
    {
        if (inField == true)
        {
            AudioSource.PlayClipAtPoint(footSound, transform.position, 0.2f);
        }
        else
        {
            AudioSource.PlayClipAtPoint(footSound2, transform.position, 0.2f);

        }
    }

    /// <summary>
    /// Zero and Zero3 have identical bodies.
    /// </summary>
    public void Zero()
    {
        walkOK = false;
        anim.SetFloat("Walk", 0);
        anim.SetFloat("WalkC", 0);
    }

    /// <summary>
    /// Also zeroes ido, which ends the extra idle-frame rotation step taken in Update.
    /// </summary>
    public void Zero2()
    {
        ido = Vector3.zero;
        walkOK = false;
        anim.SetFloat("Direction_X", 0, 0, Time.deltaTime);
        anim.SetFloat("Direction_Y", 0, 0, Time.deltaTime);
    }

    public void Zero3()
    {
        walkOK = false;
        anim.SetFloat("Walk", 0);
        anim.SetFloat("WalkC", 0);
    }

    /// <summary>
    /// Matches Zero2 for walkOK and the animator, but sets the floats without damping and leaves
    /// ido unchanged.
    /// </summary>
    public void Zero4()
    {
        walkOK = false;
        anim.SetFloat("Direction_X", 0);
        anim.SetFloat("Direction_Y", 0);
    }

    /// <summary>
    /// Called on every physics step while overlapping a Home1 trigger, so EnviroIn repeats;
    /// EnviroOut is called once on leaving.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Home1")
        {
            manager.EnviroIn();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Home1")
        {
            manager.EnviroOut();
        }
    }

    /// <summary>
    /// Because Home2 and Home3 share itemDelay, firing either blocks both for three seconds. Invoke
    /// finds ItemDelay by its name string, so renaming that method would leave the flag set.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Home2")
        {
            if(itemDelay==false)
            {
                itemDelay = true;
                manager.FullPotion();
                Invoke("ItemDelay", 3f);
            }
        }

        if (other.gameObject.tag == "Home3")
        {
            if (itemDelay == false)
            {
                itemDelay = true;
                manager.ShowTheTarget();
                Invoke("ItemDelay", 3f);
            }
        }
    }

    void ItemDelay()
    {
        itemDelay = false;
    }

}
