/*
 * Drives a spell-casting fighter that sides with either the Player or the enemies, depending on
 * whether its GameObject is tagged "Enemy" or "Friend". Each frame, Update handles falling and
 * grounding and reads game state from the GameManager. It then picks or keeps a target among
 * Player, Friend, Enemy and Dummy objects and calls UpdateAIStates, which hands off to
 * UpdateFollow and then UpdateAttack. UpdateAttack rolls random numbers to start casts, shields,
 * dodges, strafes and charges, and sets flags such as fireOK, shieldOK and dodgeOK that block
 * other actions until Invoke timers or public methods like AttackDelay and SBoxOff clear them. The
 * search coroutines write player, aimTarget and enemyTarget and clear them after a delay, while
 * OnTriggerEnter turns sword hits into EnemyHealth damage.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using EnemyAI;

/// <summary>
/// Start and Update fetch CharacterController, Animator, NavMeshAgent, AudioSource, Rigidbody and
/// EnemyHealth from this GameObject with no null checks, and Start needs children named FirePoint1,
/// FirePoint2 and FirePoint3, so all of these must be present.
/// </summary>
public class MagicGod : MonoBehaviour
{
    /// <summary>
    /// NavMeshAgent speed that UpdateFollow sets when the target is no farther than
    /// followWalkDistance.
    /// </summary>
    [SerializeField]
    private float walkSpeed = 1f;
    [SerializeField]
    private float walkStepLength = 1.5f;
    [SerializeField]
    private float runSpeed = 3f;
    [SerializeField]
    private float runStepLength = 1.2f;
    [SerializeField]
    private float sprintSpeed = 5f;
    [SerializeField]
    private float sprintStepLength = 1f;
    [SerializeField]
    private float stepInterval = 5f;
    /// <summary>
    /// Multiplied by Time.deltaTime to form the Slerp fraction each frame, so turning toward the
    /// target eases in rather than snapping.
    /// </summary>
    [SerializeField]
    private float rotateSpeed = 5f;
    [SerializeField]
    private bool canCrouch = true;
    [SerializeField]
    private float crouchSpeed = 1.5f;
    [SerializeField]
    private float crouchStepLength = 2f;
    [SerializeField]
    private float changePositionDelay = 3f;
    /// <summary>
    /// Copied into navMeshAgent.stoppingDistance on every UpdateFollow frame.
    /// </summary>
    [SerializeField]
    private float stoppingFollowDistance = 3f;
    /// <summary>
    /// The three follow distances are checked in rising order. With defaults 5, 7 and 11, a target
    /// 6 units away gives runSpeed 3, and one 12 units away keeps the previous speed.
    /// </summary>
    [SerializeField]
    private float followWalkDistance = 5f;
    [SerializeField]
    private float followRunDistance = 7f;
    [SerializeField]
    private float followSprintDistance = 11f;
    /// <summary>
    /// Update overwrites this with 3, and minShoothingDistance with 0, every frame before
    /// UpdateAIStates, so UpdateAttack always sees these values rather than the Inspector ones.
    /// </summary>
    [SerializeField]
    private float maxShoothingDistance = 10f;
    [SerializeField]
    private float minShoothingDistance = 3f;

    /// <summary>
    /// Downward displacement per second applied through the CharacterController while airborne.
    /// </summary>
    private float gravity = 1000;

    private UnityEngine.AI.NavMeshAgent navMeshAgent;
    private AudioSource audioSource;
    private Animator anim;
    /// <summary>
    /// Transform that UpdateFollow and UpdateAttack chase and face; null means no target, which
    /// makes UpdateAIStates only set runSpeed.
    /// </summary>
    private Transform enemyTarget;
    /// <summary>
    /// Object being fought: the Player-tagged object, a Friend or an Enemy, as chosen by Update and
    /// the search coroutines.
    /// </summary>
    private GameObject player;
    /// <summary>
    /// True from the start of a cast or combo until AttackDelay or FireDelay clears it; while true,
    /// UpdateAttack starts no other action and Update halts the agent.
    /// </summary>
    private bool fireOK;
    private float distance;
    /// <summary>
    /// True while shielding; SBoxOff, ShieldDelay or ShieldE clear it. Like fireOK, it stops the
    /// agent and blocks other actions.
    /// </summary>
    private bool shieldOK;
    private bool backMove;
    private GameObject gameManager;
    private GameManager manager;
    private float damageTime;

    public AudioClip walkSound;
    public AudioClip swordSwingSound;
    public AudioClip blockSound;
    public AudioClip kickSound;

    public GameObject smokeEffect;


    public AudioClip footSound;

    public GameObject bladeEffect;

    public AudioClip dodgeSound;
    public GameObject damageNumber1;
    public GameObject damageNumber2;

    public GameObject spell1;
    public GameObject spell2;
    public GameObject spell3;

    private float playerAP;
    private float playerDP;
    private float maxHP;
    private bool walkOK;
    private bool firstAttack;
    private GameObject swordSource;
    /// <summary>
    /// Set by the first sword hit in OnTriggerEnter, so later hits are ignored until DamageOff or
    /// DamageDelay resets it.
    /// </summary>
    private bool damageOnce;
    private GameObject sword;
    private GameObject shield;
    private BoxCollider swordB;
    private GameObject sword2;
    private BoxCollider swordB2;
    private BoxCollider shieldB;
    private bool deathOnce = false;
    private bool gameBegin;
    private bool deathOK;
    /// <summary>
    /// Only the close-range branch of UpdateAttack reads this: its attack roll runs only while this
    /// is false.
    /// </summary>
    private bool breakOn;
    /// <summary>
    /// Back, left and right dodge flags, each cleared 0.4 s after being set through DodgeDelay,
    /// DodgeDelayL or DodgeDelayR.
    /// </summary>
    private bool dodgeOK;
    private float nearDis = 0.0f;
    private float tmpDis;
    /// <summary>
    /// Candidate target transform; the code always copies it into enemyTarget right after choosing
    /// it.
    /// </summary>
    private Transform aimTarget;
    private Vector3 mov;
    private float attackPoint2;
    private bool gameOver;
    /// <summary>
    /// Dummy decoy picked by SearchEnemy, with enemyTarget2 as its copy; an Enemy holding a decoy
    /// skips SearchEnemy2.
    /// </summary>
    private Transform aimTarget2;
    private Transform enemyTarget2;
    /// <summary>
    /// Strafe flags; while either is set, Update drives the agent to rightPos or leftPos and
    /// returns before targeting and attacks.
    /// </summary>
    private bool rightWalk;
    private bool leftWalk;
    private Vector3 rightPos;
    private Vector3 leftPos;
    /// <summary>
    /// Charge flag; while set, Update pushes the body forward 0.06 units per frame until
    /// FowardDelay clears it.
    /// </summary>
    private bool foward;
    private CharacterController chara;
    /// <summary>
    /// Refreshed every frame from the opponent: an Enemy reads PlayerAction.AttackOK on the Player,
    /// and a Friend reads EnemyA.FireOK on its target. It gates the reactive shield, dodge and
    /// combo rolls in UpdateAttack.
    /// </summary>
    private bool attackOK;
    private bool dodgeLOK;
    private bool dodgeROK;
    private SphereCollider footB;
    /// <summary>
    /// Copied from EnemyHealth.KillOnce each frame; once true, every AI method only sets the Death
    /// trigger.
    /// </summary>
    private bool killOnce;
    /// <summary>
    /// Player-tagged object, looked up again every frame.
    /// </summary>
    private GameObject actor;
    private float playerDistance = 0.0f;
    /// <summary>
    /// Friend-tagged object returned by FindGameObjectWithTag, which yields a single match even
    /// when several exist.
    /// </summary>
    private GameObject friend;
    private float friendDistance = 0.0f;
    private Transform friendTransform;
    private float realDamage;
    private float enemyAttackPoint;
    private float enemyDP;
    private int weakNumber;
    private GameObject damagePosition;

    private GameObject pos1;
    private GameObject pos2;
    private GameObject pos3;
    private GameObject pos4;

    private bool hitDetect;

    /// <summary>
    /// Spawn points for Spell1 to Spell3, found once in Start.
    /// </summary>
    private GameObject magicPoint1;
    private GameObject magicPoint2;
    private GameObject magicPoint3;

    /// <summary>
    /// Caches components and child objects once. The int Random.Range excludes its max, so
    /// weakNumber is 0 to 4.
    /// </summary>
    protected virtual void Start()
    {
        // Requires a MainCamera-tagged object with a direct child named Cube, or Find returns null
        // and .gameObject throws.
        damagePosition = GameObject.FindGameObjectWithTag("MainCamera").transform.Find("Cube").gameObject;
        weakNumber = Random.Range(0, 5);
        chara = GetComponent<CharacterController>();
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        anim = GetComponent<Animator>();
        navMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();
        magicPoint1 = transform.Find("FirePoint1").gameObject;
        magicPoint2 = transform.Find("FirePoint2").gameObject;
        magicPoint3 = transform.Find("FirePoint3").gameObject;
    }
    /// <summary>
    /// Step order matters. Grounding and the forward ray come first. Then game state is read, and
    /// non-Friends return early when the game is not running. Then comes death, then strafing,
    /// which returns before targeting so a strafe is never retargeted mid-way. Targeting follows,
    /// and UpdateAIStates runs last.
    /// </summary>
    void Update()
    {
        // While airborne the body drops by gravity * deltaTime through the CharacterController,
        // about 16 units in a 1/60 s frame, and the agent is off. The grounded branch re-enables
        // it.
        if (!chara.isGrounded)
        {
            mov = Vector3.zero;
            mov.y -= gravity;
            chara.Move(mov * Time.deltaTime);
            navMeshAgent.enabled = false;

        }
        if (chara.isGrounded)
        {
            // Every grounded frame the Rigidbody is made kinematic with gravity off, so physics
            // does not move the body while the agent does.
            Rigidbody rbody = GetComponent<Rigidbody>();
            rbody.useGravity = false;
            rbody.isKinematic = true;
            navMeshAgent.enabled = true;
        }

        // A 1-unit forward ray turns the CharacterController off when it hits the Player and back
        // on when it hits nothing; hitting anything else leaves the controller as it was.
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, 1))
        {
            if (hit.collider.tag == "Player")
            {
                chara.enabled = false;
            }
        }
        else
        {
            chara.enabled = true;
        }

        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();

        // attackOK has to be fresh before UpdateAttack reads it later in this frame.
        if (gameObject.tag == "Enemy")
        {
            GameObject actor2 = GameObject.FindGameObjectWithTag("Player");

            if (actor2 != null)
            {
                PlayerAction playerAction = actor2.GetComponent<PlayerAction>();
                attackOK = playerAction.AttackOK();
            }

        }
        if (gameObject.tag == "Friend")
        {
            if (player != null)
            {
                EnemyA npc = player.GetComponent<EnemyA>();

                if (npc != null)
                {
                    attackOK = npc.FireOK();
                }
            }
        }

        // The sword's tag follows this body's side: BSword on an Enemy, SwordF on a Friend.
        // OnTriggerEnter on an Enemy treats SwordF as a damaging hit.
        if (swordSource != null)
        {
            if (gameObject.tag == "Enemy")
            {
                swordSource.tag = "BSword";
            }

            if (gameObject.tag == "Friend")
            {
                swordSource.tag = "SwordF";
            }
        }

        // KillOnce is read here so that even a paused game keeps killOnce current.
        EnemyHealth self = GetComponent<EnemyHealth>();

        killOnce = self.KillOnce();
        // Static totals from GameManager; playerAP is the attack value used for sword damage in
        // OnTriggerEnter.
        playerDP = GameManager.currentDefensePoint;
        playerAP = GameManager.totalAttackPoint;


        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();
        bool clearOK = manager.ClearOK();

        killOnce = self.KillOnce();

        // Only non-Friends stop when the game has not begun, is over or is cleared; a Friend keeps
        // running its AI in all three states.
        if (gameObject.tag != "Friend")
        {
            if (!gameBegin || gameOver || clearOK)
            {
                return;
            }

        }

        // Keeps x and z inside a square of half-width 2350 around the origin, with y unchanged.
        Vector3 pos = transform.position;

        pos.x = Mathf.Clamp(pos.x, -2350, 2350);
        pos.z = Mathf.Clamp(pos.z, -2350, 2350);
        transform.position = pos;

        // The Death trigger is set every frame while dead, and nothing after this runs.
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;

        }

        if (navMeshAgent.isOnNavMesh)
        {
            // A strafe lasts until RightEnd or LeftEnd clears the flag, 2 seconds after its first
            // frame.
            if (rightWalk)
            {
                navMeshAgent.SetDestination(rightPos);

                if (player != null)
                {
                    transform.LookAt(player.transform);
                }

                anim.SetBool("Right", true);
                if (!IsInvoking("RightEnd")) Invoke("RightEnd", 2.0f);
            }
            if (leftWalk)
            {
                navMeshAgent.SetDestination(leftPos);

                if (player != null)
                {
                    transform.LookAt(player.transform);
                }

                anim.SetBool("Left", true);
                if (!IsInvoking("LeftEnd")) Invoke("LeftEnd", 2.0f);


            }

        }

        // If the agent is off the NavMesh, the block above schedules no end timer, so a strafe
        // flag and this early return persist until the agent is back on it.
        if (rightWalk || leftWalk)
        {
            return;
        }

        actor = GameObject.FindGameObjectWithTag("Player");


        if (actor != null)
        {
            playerDistance = Vector3.Distance(actor.transform.position, transform.position);
        }

        // Fetched before the search coroutines start so that SearchEnemy2 can use it as its
        // default pick.
        friend = GameObject.FindGameObjectWithTag("Friend");

        if (friend != null)
        {
            friendTransform = friend.transform;
        }

        // An Enemy with no main target and no decoy target starts SearchEnemy2. Since this runs
        // each frame, the search restarts on every frame until a target is set, replacing the
        // one still running.
        if (enemyTarget == null && gameObject.tag == "Enemy" && enemyTarget2 == null || aimTarget == null && gameObject.tag == "Enemy" && enemyTarget2 == null || player == null && gameObject.tag == "Enemy" && enemyTarget2 == null)
        {
            StopCoroutine("SearchEnemy2");
            StartCoroutine("SearchEnemy2");
        }
        // A Friend with no target restarts SearchEnemy3 each frame until that coroutine sets
        // player.
        if (gameObject.tag == "Friend" && player == null)
        {
            StopCoroutine("SearchEnemy3");
            StartCoroutine("SearchEnemy3");
        }



        // An Enemy fighting a Friend switches to the Friend found this frame once that Friend is
        // within 10 units.
        if (gameObject.tag == "Enemy" && player != null && friend != null)
        {
            friendDistance = Vector3.Distance(friend.transform.position, transform.position);

            if (player.tag == "Friend" && friendDistance < 10)
            {
                aimTarget = friendTransform;
                enemyTarget = aimTarget;
                navMeshAgent.SetDestination(enemyTarget.position);
            }
        }


        // Enemy retargeting: later checks override earlier ones in the same frame. For example,
        // with a Friend at 8 and the Player at 6, the Friend is taken first (8 < 20). The Player
        // then replaces it because 6 < 8 and 6 < 10.
        if (player != null && actor != null && navMeshAgent.enabled == true && gameObject.tag != "Friend")
        {
            if (navMeshAgent.isOnNavMesh == true)
            {

                if (friend != null)
                {

                    friendDistance = Vector3.Distance(friend.transform.position, transform.position);
                    if (friendDistance < 20)
                    {
                        aimTarget2 = null;
                        enemyTarget2 = null;
                        player = friend;
                        aimTarget = friendTransform;
                        enemyTarget = aimTarget;
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }

                }

                playerDistance = Vector3.Distance(actor.transform.position, transform.position);
                if (friend == null && playerDistance < 20)
                {
                    aimTarget2 = null;
                    enemyTarget2 = null;
                    player = actor;
                    aimTarget = player.transform;
                    enemyTarget = aimTarget;
                    navMeshAgent.SetDestination(enemyTarget.position);

                }

                if (friend != null)
                {
                    if (playerDistance < friendDistance && playerDistance < 10)
                    {
                        aimTarget2 = null;
                        enemyTarget2 = null;
                        player = actor;
                        aimTarget = player.transform;
                        enemyTarget = aimTarget;
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }

                    if (playerDistance > friendDistance && friendDistance < 10)
                    {
                        aimTarget2 = null;
                        enemyTarget2 = null;
                        player = friend;
                        aimTarget = player.transform;
                        enemyTarget = aimTarget;
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }

                }

                // Beyond 1.5 units, nine in ten frames set Walk true, and the tenth leaves it
                // unchanged.
                if (playerDistance <= 1.5f)
                {
                    anim.SetBool("Walk", false);
                }
                else
                {
                    int walk = Random.Range(0, 10);

                    if (walk != 0)
                    {
                        anim.SetBool("Walk", true);
                    }
                }

                if (playerDistance > 1.5f && player != null && navMeshAgent.enabled == false && playerDistance < 20)
                {
                    aimTarget = player.transform;
                    enemyTarget = aimTarget;
                    navMeshAgent.enabled = true;
                    anim.SetBool("Walk", true);
                    navMeshAgent.SetDestination(enemyTarget.position);

                }
                else if (playerDistance >= 20f)
                {
                    aimTarget = null;
                    enemyTarget = null;

                    if (enemyTarget2 == null)
                    {
                        StartCoroutine("SearchEnemy");
                    }

                    enemyTarget2 = aimTarget2;
                    navMeshAgent.enabled = true;
                    anim.SetBool("Walk", true);
                    if (enemyTarget2 != null)
                    {
                        navMeshAgent.SetDestination(enemyTarget2.position);

                        // Within 1 unit of the decoy, it is released so the next frame can search
                        // again.
                        if (Vector3.Distance(transform.position, enemyTarget2.position) < 1)
                        {
                            aimTarget2 = null;
                            enemyTarget2 = null;
                        }
                    }
                }
            }
        }

        // Friend movement: it faces and paths toward enemyTarget while its current target is
        // within 200 units.
        if (player != null && gameObject.tag == "Friend")
        {

            if (player != null)
            {
                playerDistance = Vector3.Distance(player.transform.position, transform.position);

                if (player != null && playerDistance < 200)
                {
                    transform.LookAt(enemyTarget.position);

                    if (navMeshAgent.isOnNavMesh == true && enemyTarget != null)
                    {
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }
            }


            // When the target is not the Player, distances here are measured to the Player. This
            // keeps the Friend near the Player: it halts within 3, follows its target between 3
            // and 20, and drops the target and searches again at 20 or more.
            if (player != actor && actor != null)
            {


                playerDistance = Vector3.Distance(actor.transform.position, transform.position);


                if (playerDistance <= 3)
                {
                    anim.SetBool("Walk", false);
                }
                else if (playerDistance > 3 && enemyTarget != null)
                {
                    anim.SetBool("Walk", true);

                    transform.LookAt(enemyTarget.position);

                    if (navMeshAgent.isOnNavMesh == true && enemyTarget != null)
                    {
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }
                if (playerDistance < 20 && playerDistance > 3 && enemyTarget != null)
                {

                    transform.LookAt(enemyTarget.position);
                    anim.SetBool("Walk", true);

                    if (navMeshAgent.isOnNavMesh == true && enemyTarget != null)
                    {
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }
                else if (playerDistance >= 20)
                {
                    player = null;
                    aimTarget = null;
                    enemyTarget = null;
                    StopCoroutine("SearchEnemy3");
                    StartCoroutine("SearchEnemy3");
                }


                GameObject actor3 = GameObject.FindGameObjectWithTag("Player");



                // The Player within 8 units becomes the target, taking over from any enemy.
                if (actor3 != null && Vector3.Distance(actor3.transform.position, transform.position) < 8)
                {
                    player = null;
                    aimTarget = null;
                    enemyTarget = null;

                    player = actor3;
                    aimTarget = player.transform;
                    enemyTarget = aimTarget;
                }
            }
            // While following the Player, it walks only between 6 and 300 units and idles at 8 or
            // less; from 6 to 8 both checks fire and Walk ends up true.
            if (player == actor)
            {
                playerDistance = Vector3.Distance(player.transform.position, transform.position);
                if (playerDistance <= 8)
                {
                    anim.SetBool("Walk", false);
                }
                else if (playerDistance > 200)
                {
                    anim.SetBool("Walk", true);
                }
                if (playerDistance < 300 && playerDistance > 6)
                {
                    anim.SetBool("Walk", true);

                    transform.LookAt(enemyTarget.position);
                    if (navMeshAgent.isOnNavMesh == true && enemyTarget != null)
                    {
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }
                // Because && binds tighter than ||, an Enemy qualifies when it is nearer than the
                // Player, or between 0.5 and 100 units away; the last qualifier in the array wins.
                // For example, an Enemy at 50 with the Player at 7 is chosen.
                GameObject[] objs = GameObject.FindGameObjectsWithTag("Enemy");
                foreach (GameObject obj in objs)
                {
                    float tmp = Vector3.Distance(obj.transform.position, transform.position);
                    if (tmp < playerDistance || tmp > 0.5f && tmp < 100)
                    {
                        player = obj;
                        aimTarget = obj.transform;
                        enemyTarget = aimTarget;
                    }
                }
            }
        }

        maxShoothingDistance = 3f;
        minShoothingDistance = 0f;

        // A body never chases its own transform.
        if (enemyTarget == gameObject.transform)
        {
            enemyTarget = null;
        }

        // Casting or shielding halts the agent and the walk animation before UpdateAIStates
        // decides anything else.
        if (navMeshAgent.enabled == true)
        {
            if (fireOK || shieldOK)
            {
                navMeshAgent.isStopped = true;
                anim.SetBool("Walk", false);
            }

        }



        UpdateAIStates();
        // The charge moves 0.06 units per frame, so its speed depends on frame rate: 3.6 units/s
        // at 60 frames per second.
        if (foward)
        {
            transform.position = transform.position + transform.forward * 0.06f;
        }

        if (killOnce && shieldOK)
        {
            swordB.enabled = false;
            if (sword2 != null)
            {
                swordB2.enabled = false;
            }
        }
        // Clears any spin the Rigidbody picked up this frame.
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
    }

    /// <summary>
    /// Spawns the spell prefab at FirePoint1's position and rotation and destroys it 2.5 s later;
    /// Spell2 does the same at FirePoint2, and Spell3 at FirePoint3 lasts 6.5 s.
    /// </summary>
    public void Spell1()
    {
        Destroy(Instantiate(spell1, magicPoint1.transform.position, magicPoint1.transform.rotation), 2.5f);
    }

    public void Spell2()
    {
        Destroy(Instantiate(spell2, magicPoint2.transform.position, magicPoint2.transform.rotation), 2.5f);
    }

    public void Spell3()
    {
        Destroy(Instantiate(spell3, magicPoint3.transform.position, magicPoint3.transform.rotation), 6.5f);
    }

    /// <summary>
    /// Set by Targeting, cleared by TargetOff and reported by ThisTarget; nothing else in this
    /// class reads it.
    /// </summary>
    private bool targetEnemy;

    public void Targeting()
    {
        targetEnemy = true;
    }

    public void TargetOff()
    {
        targetEnemy = false;
    }

    public bool ThisTarget()
    {
        return targetEnemy;
    }

    public void AnimE()
    {
    }



    protected virtual void FixedUpdate()
    {

    }

    public void Slash1()
    {


    }

    public void StaminaMinus()
    {



    }

    /// <summary>
    /// Both Right and Left animator bools are cleared, but only rightWalk; LeftEnd mirrors this for
    /// leftWalk.
    /// </summary>
    void RightEnd()
    {
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        rightWalk = false;
    }

    void LeftEnd()
    {
        anim.SetBool("Left", false);
        anim.SetBool("Right", false);
        leftWalk = false;
    }

    public void BlockAnim()
    {
        anim.SetTrigger("Block");
    }

    /// <summary>
    /// Reports whether a cast or combo is running; Attack returns the same flag.
    /// </summary>
    public bool FireOK()
    {
        return fireOK;
    }

    public bool ShieldOK()
    {
        return shieldOK;
    }

    public void SwordP()
    {
        audioSource.PlayOneShot(swordSwingSound);
    }

    /// <summary>
    /// PlayClipAtPoint plays through a temporary source at the body's position, at volume 2,
    /// instead of the cached audioSource.
    /// </summary>
    public void FootP()
    {
        AudioSource.PlayClipAtPoint(footSound, transform.position, 2.0f);
    }

    public void FootL()
    {

    }

    public void FootR()
    {
    }

    public void FootS()
    {

    }

    /// <summary>
    /// Clearing shieldOK lets UpdateAttack pick actions again and releases the halt in Update.
    /// </summary>
    public void SBoxOff()
    {

        shieldOK = false;

    }

    public void SBoxOn()
    {

        shieldOK = true;
    }

    /// <summary>
    /// Guarded because the sword collider may be absent; BoxOn, BoxOn2 and BoxOff2 are guarded the
    /// same way.
    /// </summary>
    public void BoxOff()
    {
        if (swordB != null)
        {
            swordB.enabled = false;
        }
    }

    /// <summary>
    /// Ends a cast or combo; until fireOK is false, UpdateAttack starts no new cast, shield, dodge,
    /// strafe or charge.
    /// </summary>
    public void AttackDelay()
    {

        fireOK = false;

    }

    /// <summary>
    /// The sword object is destroyed along with this component's disable, so it does not outlive
    /// its owner.
    /// </summary>
    void OnDisable()
    {
        Destroy(swordSource);
    }

    public void BoxOn()
    {
        if (swordB != null)
        {
            swordB.enabled = true;
        }
    }

    public void BoxOn2()
    {
        if (swordB2 != null)
        {
            swordB2.enabled = true;
        }
    }

    public void BoxOff2()
    {
        if (swordB2 != null)
        {
            swordB2.enabled = false;
        }
    }

    public void Land()
    {

    }

    void ShieldDelay()
    {
        shieldOK = false;
    }

    /// <summary>
    /// The foot collider must be assigned before FootBOn or FootBOff is called, as neither checks
    /// it for null.
    /// </summary>
    public void FootBOff()
    {
        footB.enabled = false;
    }

    public void FootBOn()
    {
        footB.enabled = true;
    }
    /// <summary>
    /// About 29 in 30 calls pick the nearest Dummy as decoy target and drop it after 10 seconds.
    /// </summary>
    IEnumerator SearchEnemy()
    {
        int ok = Random.Range(0, 30);

        if (ok != 0 && GameObject.FindGameObjectsWithTag("Dummy").Length != 0)
        {
            GameObject[] objs = GameObject.FindGameObjectsWithTag("Dummy");
            // nearDis 0 means no Dummy has been taken yet, so the first one always wins and later
            // ones replace it only when nearer. For example, Dummies at 12, 5 and 9 yield the one
            // at 5.
            nearDis = 0;
            foreach (GameObject obj in objs)
            {
                if (obj != null)
                {
                    tmpDis = Vector3.Distance(obj.transform.position, this.transform.position);
                }

                if (nearDis == 0 || nearDis > tmpDis)
                {
                    nearDis = tmpDis;
                    aimTarget2 = obj.transform;
                    enemyTarget2 = aimTarget2;

                }

            }

            // When the roll is 0 or no Dummy exists, the coroutine ends at once and leaves the
            // decoy fields untouched.
            yield return new WaitForSeconds(10f);
            aimTarget2 = null;
            enemyTarget2 = null;
        }
    }

    /// <summary>
    /// One in ten picks the Player, if there is one, otherwise the ally found last frame; the
    /// choice is cleared after 20 seconds so targeting is rolled again.
    /// </summary>
    IEnumerator SearchEnemy2()
    {
        int ok = Random.Range(0, 10);

        if (ok == 0 && actor != null)
        {
            player = actor;
            aimTarget = player.transform;
            enemyTarget = aimTarget;
        }

        // If no Friend was found, player becomes null and enemyTarget keeps whatever aimTarget
        // held, so Update restarts this search next frame.
        if (ok != 0)
        {
            player = friend;
            if (friend != null)
            {
                aimTarget = player.transform;
            }
            enemyTarget = aimTarget;
        }


        // Clearing all three fields after 20 s makes the next Update call run the search again.
        yield return new WaitForSeconds(20f);
        player = null;
        aimTarget = null;
        enemyTarget = null;
    }

    /// <summary>
    /// Seven in ten pick the nearest Enemy, unless the Player is closer than that Enemy; otherwise
    /// the Player, if there is one. The choice is cleared after 20 seconds.
    /// </summary>
    IEnumerator SearchEnemy3()
    {


        int enemyCount = GameObject.FindGameObjectsWithTag("Enemy").Length;

        int ok = Random.Range(0, 10);

        if (ok < 7)
        {
            if (enemyCount != 0)
            {
                GameObject[] objs = GameObject.FindGameObjectsWithTag("Enemy");
                nearDis = 0;
                // Each new nearest Enemy is compared only with the Player, so a nearer Enemy later
                // in the loop replaces a Player pick. For example, with Enemies at 10 then 4 and
                // the Player at 6, the Player wins over 10, then the Enemy at 4 wins.
                foreach (GameObject obj in objs)
                {
                    tmpDis = Vector3.Distance(obj.transform.position, this.transform.position);


                    if (actor != null)
                        playerDistance = Vector3.Distance(actor.transform.position, transform.position);


                    if (nearDis == 0 || nearDis > tmpDis)
                    {
                        nearDis = tmpDis;
                        player = obj;
                        aimTarget = player.transform;
                        enemyTarget = aimTarget;

                        if (actor != null && playerDistance < tmpDis)
                        {
                            player = actor;
                            aimTarget = player.transform;
                            enemyTarget = aimTarget;
                        }

                    }
                }

            }
        }
        else if (actor != null)
        {
            player = actor;
            aimTarget = player.transform;
            enemyTarget = aimTarget;
        }


        yield return new WaitForSeconds(20f);

        player = null;
        aimTarget = null;
        enemyTarget = null;
    }

    /// <summary>
    /// With no target it just sets runSpeed; otherwise it defers to UpdateFollow, which may in turn
    /// call UpdateAttack.
    /// </summary>
    protected virtual void UpdateAIStates()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;

        }

        if (enemyTarget != null && backMove)
        {
            return;
        }

        if (enemyTarget == null)
        {
            navMeshAgent.speed = runSpeed;
            return;
        }

        if (enemyTarget != null)
        {
            UpdateFollow();
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Turns toward the target, sets agent speed by distance band, then decides whether to attack.
    /// </summary>
    protected virtual void UpdateFollow()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;

        }

        if (enemyTarget == null || backMove || !navMeshAgent.enabled || deathOK)
        {
            return;
        }

        var lookRotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * rotateSpeed);

        distance = Vector3.Distance(transform.position, enemyTarget.position);
        navMeshAgent.stoppingDistance = stoppingFollowDistance;

        if (distance <= followWalkDistance)
        {
            navMeshAgent.speed = walkSpeed;
        }
        else if (distance <= followRunDistance)
        {
            navMeshAgent.speed = runSpeed;
        }
        else if (distance <= followSprintDistance)
        {
            navMeshAgent.speed = sprintSpeed;
        }

        GameObject actorF = GameObject.FindGameObjectWithTag("Player");
        // A Friend following the Player, or an Enemy aimed at a Dummy, moves but never attacks.
        if (gameObject.tag == "Friend" && player == actorF)
        {
            return;
        }

        if (gameObject.tag == "Enemy" && player.tag == "Dummy")
        {
            return;

        }


        UpdateAttack();
    }

    protected virtual void UpdateAttack()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }

        if (enemyTarget == null || !navMeshAgent.enabled || leftWalk || rightWalk || navMeshAgent.isOnNavMesh == false)
        {
            return;
        }

        int randomInt = Random.Range(0, 0);

        if (randomInt == 0)
        {
            // Approaches while between 1 unit and maxShoothingDistance (3 after Update) with no
            // action running, and halts within 0.5.
            if (distance < maxShoothingDistance && distance > 1.0f && fireOK == false && shieldOK == false && dodgeOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
            {
                walkOK = true;
                navMeshAgent.isStopped = false;
                anim.SetBool("Walk", true);
                navMeshAgent.SetDestination(enemyTarget.position);
            }
            else if (distance < 0.5f)
            {
                walkOK = false;
                anim.SetBool("Walk", false);
                navMeshAgent.isStopped = true;
            }

        }
        else if (navMeshAgent.enabled == true)
        {
            navMeshAgent.isStopped = true;
            anim.SetBool("Walk", false);
            walkOK = false;
        }

        //以下回避行動など止まっている時にランダムでしたいアクション
        if (Random.Range(0, 5) < 5 && distance > 1 && distance < maxShoothingDistance)
        {
            // Bands of tmp: 0–39 cast, 40–44 shield, 45–54 back-dodge only within 2 units, 60–64
            // strafe right, 65–69 strafe left, 75–99 reactive roll; 55–59 and 70–74 start nothing
            // here.
            int tmp = Random.Range(0, 100);  //%の割合をここで決めてるよ
            anim.SetBool("Walk", true);
            // Each action sets a flag that the other branches check, so at most one action starts
            // per frame.
            if (tmp < 40 && fireOK == false && dodgeOK == false && dodgeLOK == false && dodgeROK == false && foward == false && shieldOK == false) //発射率ここで調整してね
            {
                fireOK = true;
                navMeshAgent.isStopped = true;
                // fireAnim picks one of the three cast triggers, each a 1 in 3 chance.
                int fireAnim = Random.Range(0, 3);  //アニメーションのランダム
                if (fireAnim == 0)
                {
                    this.anim.SetTrigger("Fire");
                }
                if (fireAnim == 1)
                {

                    this.anim.SetTrigger("Fire2");
                }
                if (fireAnim == 2)
                {
                    this.anim.SetTrigger("Fire3");
                }

            }
            // The Enemy and Friend shield branches are the same apart from the tag test.
            if (gameObject.tag == "Enemy" && tmp >= 40 && tmp < 45 && shieldOK == false && dodgeOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
            {

                navMeshAgent.isStopped = true;
                anim.SetTrigger("Shield");
                shieldOK = true;

            }
            if (gameObject.tag == "Friend" && tmp >= 40 && tmp < 45 && shieldOK == false && dodgeOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
            {
                navMeshAgent.isStopped = true;
                anim.SetTrigger("Shield");
                shieldOK = true;

            }

            if (tmp >= 45 && tmp < 55 && dodgeOK == false && distance < 2.0f && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeROK == false && foward == false ) //回避行動
            {
                dodgeOK = true;
                walkOK = false;
                anim.SetBool("Walk", false);
                this.anim.SetTrigger("Dodge");
                // DodgeDelay clears dodgeOK 0.4 s later, after which new actions may start.
                Invoke("DodgeDelay", 0.4f);

            }
            if (tmp >= 60 && tmp < 65 && rightWalk == false && leftWalk == false && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeOK == false && dodgeROK == false && foward == false)
            {
                // The int Random.Range(2, 4) gives 2 or 3. Standing at the origin facing +z, the
                // strafe goal is (2 or 3, 0, 5); leftPos mirrors this to x = −2 or −3.
                rightPos = transform.position + transform.right * Random.Range(2, 4) + transform.forward * 5;
                anim.SetBool("Walk", false);
                walkOK = false;
                rightWalk = true;
            }
            if (tmp >= 65 && tmp < 70 && leftWalk == false && rightWalk == false && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeOK == false && dodgeROK == false && foward == false)
            {
                leftPos = transform.position - transform.right * Random.Range(2, 4) + transform.forward * 5;
                anim.SetBool("Walk", false);
                walkOK = false;
                leftWalk = true;
            }

            if (tmp >= 75) //攻撃行動
            {
                // Values 0–5 of tmp1 need attackOK: 0 shield, 1 back-dodge, 2 left dodge, 3 right
                // dodge, 4 Combo, 5 Combo2. Values 6–9 halt and idle whether or not the opponent
                // is attacking.
                int tmp1 = Random.Range(0, 10);

                if (gameObject.tag == "Friend" && attackOK && tmp1 == 0 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                {

                    navMeshAgent.isStopped = true;
                    anim.SetTrigger("Shield");
                    shieldOK = true;
                }

                if (gameObject.tag == "Enemy" && attackOK && tmp1 == 0 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                {

                    navMeshAgent.isStopped = true;
                    anim.SetTrigger("Shield");
                    shieldOK = true;
                }

                if (attackOK && tmp1 == 1 && dodgeOK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
                {

                    dodgeOK = true;
                    walkOK = false;
                    anim.SetBool("Walk", false);
                    this.anim.SetTrigger("Dodge");
                    Invoke("DodgeDelay", 0.4f);
                }
                if (attackOK && tmp1 == 2 && dodgeLOK == false && shieldOK == false && fireOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                {

                    dodgeLOK = true;
                    walkOK = false;
                    anim.SetBool("Walk", false);
                    this.anim.SetTrigger("DodgeL");
                    Invoke("DodgeDelayL", 0.4f);
                }
                if (attackOK && tmp1 == 3 && dodgeROK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeOK == false && foward == false)
                {
                    dodgeROK = true;
                    walkOK = false;
                    anim.SetBool("Walk", false);
                    this.anim.SetTrigger("DodgeR");
                    Invoke("DodgeDelayR", 0.4f);
                }
                if (attackOK && tmp1 == 4 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false && shieldOK == false && dodgeOK == false)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo");

                }
                if (attackOK && tmp1 == 5 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false && shieldOK == false && dodgeOK == false)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo2");

                }
                if (tmp1 >= 6)
                {
                    navMeshAgent.isStopped = true;
                    walkOK = false;
                    anim.SetBool("Walk", false);
                }

            }

            // Turns toward the target every frame it is within range, including while casting or
            // shielding.
            var lookRotation3 = Quaternion.LookRotation(enemyTarget.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation3, Time.deltaTime * rotateSpeed);

            // With no cast, shield or back-dodge active, the destination is replaced by a point 2
            // units behind the current facing at runSpeed. This overrides the approach set earlier
            // in the frame, so the body backs off.
            if (shieldOK == false && fireOK == false && dodgeOK == false && fireOK == false && shieldOK == false)
            {

                Vector3 randomPos = transform.position - transform.forward * 2;
                anim.SetBool("Walk", true);
                navMeshAgent.SetDestination(randomPos);
                navMeshAgent.speed = runSpeed;

            }
        }


        // A roll below 20 out of 450, about 4.4% per frame, can start a charge.
        int randomInt2 = Random.Range(0, 450);  //450の部分が体当たりの発生率


        // Every other body takes the charge path; only the ElephantGod reaches the close-range
        // block below.
        if (gameObject.name != "ElephantGod(Clone)")
        {
            // A charge needs 2.5 < distance < 10 and no other action running. FowardDelay ends it
            // after 0.4 s, about 24 frames or 1.44 units at 60 frames per second.
            if (randomInt2 < 20 && foward == false && fireOK == false && shieldOK == false && distance > 2.5f && distance < 10 && dodgeLOK == false && dodgeROK == false && dodgeOK == false)
            {
                foward = true;
                this.anim.SetTrigger("Foward");
                Invoke("FowardDelay", 0.4f);
            }
        }
        else if (distance <= 2.0f)
        {
            anim.SetBool("Walk", true);
            int tmp = Random.Range(0, 100);  //%の割合をここで決めてるよ
            if (tmp < 40 && fireOK == false && dodgeOK == false && dodgeLOK == false && dodgeROK == false && foward == false && shieldOK == false) //発射率ここで調整してね
            {
                fireOK = true;
                navMeshAgent.isStopped = true;
                int fireAnim = Random.Range(0, 3);  //アニメーションのランダム
                if (fireAnim == 0)
                {
                    this.anim.SetTrigger("Fire");
                }
                if (fireAnim == 1)
                {

                    this.anim.SetTrigger("Fire2");
                }
                if (fireAnim == 2)
                {
                    this.anim.SetTrigger("Fire3");
                }
            }
            if (gameObject.tag == "Enemy" && tmp >= 40 && tmp < 45 && shieldB.enabled == false && dodgeOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
            {

                navMeshAgent.isStopped = true;
                anim.SetTrigger("Shield");
                shieldOK = true;

            }
            if (gameObject.tag == "Friend" && tmp >= 40 && tmp < 45 && shieldOK == false && dodgeOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
            {
                navMeshAgent.isStopped = true;
                anim.SetTrigger("Shield");
                shieldOK = true;

            }

            if (tmp >= 45 && tmp < 55 && dodgeOK == false && distance < 2.0f && fireOK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false) //回避行動
            {
                dodgeOK = true;
                walkOK = false;
                anim.SetBool("Walk", false);
                this.anim.SetTrigger("Dodge");
                Invoke("DodgeDelay", 0.4f);

            }
            if (tmp >= 55 && tmp < 60 && rightWalk == false && leftWalk == false && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
            {
                walkOK = false;
                rightPos = transform.position + transform.right * Random.Range(2, 4) + transform.forward * 5;
                anim.SetBool("Walk", false);
                rightWalk = true;
            }
            if (tmp >= 65 && tmp < 70 && leftWalk == false && rightWalk == false && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
            {
                walkOK = false;
                leftPos = transform.position - transform.right * Random.Range(2, 4) + transform.forward * 5;
                anim.SetBool("Walk", false);
                leftWalk = true;

            }
            if (tmp >= 70 && breakOn == false) //攻撃行動
            {
                int tmp1 = Random.Range(0, 10);


                if (gameObject.tag == "Friend" && attackOK && tmp1 == 0 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                {

                    navMeshAgent.isStopped = true;
                    anim.SetTrigger("Shield");
                    shieldOK = true;
                }

                if (gameObject.tag == "Enemy" && attackOK && tmp1 == 0 && shieldB.enabled == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                {

                    navMeshAgent.isStopped = true;
                    anim.SetTrigger("Shield");
                    shieldOK = true;
                }
                if (attackOK && tmp1 == 1 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                {
                    dodgeOK = true;
                    walkOK = false;
                    anim.SetBool("Walk", false);
                    this.anim.SetTrigger("Dodge");
                    Invoke("DodgeDelay", 0.4f);
                }
                if (attackOK && tmp1 == 2 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                {

                    dodgeLOK = true;
                    walkOK = false;
                    anim.SetBool("Walk", false);
                    this.anim.SetTrigger("DodgeL");
                    Invoke("DodgeDelayL", 0.4f);
                }
                if (attackOK && tmp1 == 3 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                {
                    dodgeROK = true;
                    walkOK = false;
                    anim.SetBool("Walk", false);
                    this.anim.SetTrigger("DodgeR");
                    Invoke("DodgeDelayR", 0.4f);
                }
                if (attackOK && tmp1 == 4 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false && shieldOK == false && dodgeOK == false)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo");

                }
                if (attackOK && tmp1 == 5 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false && shieldOK == false && dodgeOK == false)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo2");

                }
                if (tmp1 >= 6)
                {
                    navMeshAgent.isStopped = true;
                    walkOK = false;
                    anim.SetBool("Walk", false);
                }
            }
        }

        return;
    }

    /// <summary>
    /// A forced left dodge that checks only dodgeLOK, so it can start on top of a cast or shield;
    /// TreeEscape2 does the same to the right.
    /// </summary>
    public void TreeEscape1()
    {
        if (dodgeLOK == false)
        {
            dodgeLOK = true;
            walkOK = false;
            anim.SetBool("Walk", false);
            this.anim.SetTrigger("DodgeL");
            Invoke("DodgeDelayL", 0.4f);
        }
    }

    public void TreeEscape2()
    {
        if (dodgeROK == false)
        {
            dodgeROK = true;
            walkOK = false;
            anim.SetBool("Walk", false);
            this.anim.SetTrigger("DodgeR");
            Invoke("DodgeDelayR", 0.4f);
        }
    }

    /// <summary>
    /// Another way to end a shield, with the same effect as SBoxOff and ShieldDelay.
    /// </summary>
    public void ShieldE()
    {
        shieldOK = false;
    }

    void DodgeDelayR()
    {
        dodgeROK = false;
    }

    void DodgeDelayL()
    {
        dodgeLOK = false;
    }

    void FowardDelay()
    {
        foward = false;
    }

    public bool Attack()
    {
        return fireOK;
    }

    void DodgeDelay()
    {
        dodgeOK = false;
    }

    void FireDelay()
    {
        fireOK = false;
    }

    public bool Shield()
    {
        return shieldOK;
    }

    public void AttackMinus()
    {


    }

    public void DefenseMinus()
    {

    }

    public void AvoidanceMinus1()
    {

    }

    public void AvoidanceMinus2()
    {

    }

    public void AvoidanceMinus3()
    {

    }

    /// <summary>
    /// Only an Enemy takes damage here, from SwordP or SwordF. With playerAP 40 and enemyDP 10, an
    /// unshielded hit deals 30 through TakeDamage. A shielded hit deals 15 through TakeDamage2 and
    /// adds the blade effect and block sound.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;

        }


        if (gameObject.tag == "Enemy")
        {

            // The first matching branch sets damageOnce, which makes every other branch false
            // during this call and all later triggers until DamageOff or DamageDelay.
            if (other.gameObject.tag == "SwordP" && damageOnce == false && shieldOK == true)
            {

                damageOnce = true;
                Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation), 0.8f);
                GetComponent<EnemyHealth>().TakeDamage2(transform.position, transform.position, (playerAP - enemyDP) / 2, other, null);
                anim.SetTrigger("SDamage");
                audioSource.PlayOneShot(blockSound);
            }

            if (other.gameObject.tag == "SwordP" && damageOnce == false && shieldOK == false)
            {
                damageOnce = true;
                anim.SetTrigger("Damage");
                GetComponent<EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP - enemyDP, other, null);
            }


            if (other.gameObject.tag == "SwordF" && damageOnce == false && shieldOK == true)
            {

                damageOnce = true;
                Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation), 0.8f);
                GetComponent<EnemyHealth>().TakeDamage2(transform.position, transform.position, (playerAP - enemyDP) / 2, other, null);
                anim.SetTrigger("SDamage");
                audioSource.PlayOneShot(blockSound);
            }


            if (other.gameObject.tag == "SwordF" && damageOnce == false && shieldOK == false)
            {
                damageOnce = true;
                anim.SetTrigger("Damage");
                GetComponent<EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP - enemyDP, other, null);

            }

        }


    }

    public void AttackNumberPlus()
    {


    }

    public void DodgeNumberPlus()
    {

    }

    /// <summary>
    /// Re-arms sword damage after a hit; DamageDelay does the same.
    /// </summary>
    public void DamageOff()
    {
        damageOnce = false;
    }

    /// <summary>
    /// Re-enables the close-range attack roll in UpdateAttack; BreakDelay does the same.
    /// </summary>
    public void BreakOff()
    {
        breakOn = false;
    }

    void BreakDelay()
    {
        breakOn = false;
    }

    void DamageDelay()
    {
        damageOnce = false;
    }

    /// <summary>
    /// Exposes the shield collider that the close-range Enemy shield checks test.
    /// </summary>
    public BoxCollider ShieldB()
    {
        return shieldB;
    }

    public void DodgeP()
    {

    }


}
