/*
 * Drives a melee boss enemy on the NavMesh. Each physics step it copies the player's stats from
 * GameManager's static fields and checks for death through EnemyHealth. It then picks a behaviour
 * by distance to the "Player"-tagged object: it walks toward it between 8 and 15 units, stops and
 * rolls attacks between 2 and 6, and now and then backs off into random wandering when within 4.
 * Beyond 15 units it heads for a random "SpawnP" object. Attacks set fireOK and fire Animator
 * triggers until AttackDelay clears them, and incoming hits go through a damageOnce flag that
 * DamageDelay resets 0.2 seconds later.
 */
using UnityEngine;
using UnityEngine.AI;
using TMPro;
using EnemyAI;

public class Boss1 : MonoBehaviour
{

    private NavMeshAgent navMeshAgent;
    private AudioSource audioSource;
    private Animator anim;
    private Transform enemyTarget;
    private GameObject player;
    private bool fireOK;
    private float distance;
    private bool shieldOK;
    private GameObject gameManager;
    private GameManager manager;
    private GameObject rooter;
    public AudioClip walkSound;
    public AudioClip swordSwingSound;
    public AudioClip blockSound;
    public AudioClip footSound;
    public GameObject bladeEffect;
    public SwordCol swordC;
    public MeshCollider meshC;
    public GameObject swordMesh;
    public GameObject bloodPosition;
    public GameObject crackEffect;
    public GameObject effectPoint;
    private bool backOK;
    private float playerAP;
    private float playerDP;
    private bool damageOnce;
    private GameObject sword;
    private GameObject shield;
    private BoxCollider swordB;
    private GameObject sword2;
    private BoxCollider swordB2;
    private BoxCollider shieldB;
    private bool gameBegin;
    private bool deathOK;
    private bool walkOK;
    private bool dodgeOK;
    private float nearDis;
    private float tmpDis;
    private Transform aimTarget;
    private Vector3 mov;
    private float attackPoint2;
    private bool gameOver;
    private Transform aimTarget2;
    private Transform enemyTarget2;
    private bool rightWalk;
    private bool leftWalk;
    private bool backWalk;
    private bool backWalkL;
    private bool backWalkR;
    private Vector3 rightPos;
    private Vector3 leftPos;
    private Vector3 backPos;
    private Vector3 backPosR;
    private Vector3 backPosL;
    private bool foward;
    private CharacterController chara;
    private bool attackOK;
    private bool dodgeLOK;
    public float moveRadius;
    private bool dodgeROK;
    private bool shieldState;
    private bool kickOK;
    private GameObject foot;
    private SphereCollider footB;
    private bool killOnce;
    private GameObject actor;
    private float playerDistance;
    private GameObject friend;
    private float friendDistance;
    private Transform friendTransform;
    private bool equipOff;
    private PlayerAction playerA;
    private GameObject master;
    private float enemyAttackPoint;
    private EnemyHealth ene;
    private float enemyDefenseP;
    private GameObject houseTarget;
    private bool leftRun;
    private bool rightRun;
    private Vector3 runningPosition;
    private bool wallStop;
    private float avoidTime;
    private int damageTime;
    private float defenseP;
    private bool attackOK2;
    private bool wallCol1;
    private bool wallCol2;
    private Vector3 bloodPos;
    private float enemyPos;
    private float enemyPos2;
    private float enemyPos3;
    private Vector3 dia;
    private float diz;
    private Vector3 dia2;
    private float diz2;
    private Vector3 dia3;
    private float diz3;
    private bool deathTime;
    private float deathAP;
    private bool enemyBreaker;
    private bool breaker;
    private bool friendBreaker;
    private bool colA;
    private Transform p1;
    private Transform p2;
    private Transform p3;
    private Transform p4;
    private TrailColliderE trailE;
    private TrailColliderE trailE2;
    private GameObject trailCollider;
    private GameObject trailCollider2;
    private int debugSword;
    private bool debugBool;
    private bool way1;
    private bool way2;
    private bool way3;
    private bool way4;
    private float idleTime;
    private float damOne;
    private bool bigDamage;
    private float enemyDP;
    /// <summary>
    /// Index into GameManager's per-level attack and defense tables; rolled in Awake only for the
    /// "BossGobbler(Clone)" object, otherwise it keeps its default of 0.
    /// </summary>
    private int enemyLevel;
    private bool enemyS;
    private float searchTime;
    private bool statusOnce;
    private bool actorOnce;
    /// <summary>
    /// Every object tagged "SpawnP" when Awake ran; SearchEnemy picks wander destinations from this
    /// array.
    /// </summary>
    private GameObject[] spawnPoints;

    [SerializeField] float walkSpeed = 1f;
    [SerializeField] float walkStepLength = 1.5f;
    [SerializeField] float runSpeed = 3f;
    [SerializeField] float runStepLength = 1.2f;
    [SerializeField] float sprintSpeed = 5f;
    [SerializeField] float sprintStepLength = 1f;
    [SerializeField] float stepInterval = 5f;
    [SerializeField] float rotateSpeed = 5f;
    [SerializeField] bool canCrouch = true;
    [SerializeField] float crouchSpeed = 1.5f;
    [SerializeField] float crouchStepLength = 2f;
    [SerializeField] float changePositionDelay = 3f;
    [SerializeField] float stoppingFollowDistance = 3f;
    [SerializeField] float followWalkDistance = 5f;
    [SerializeField] float followRunDistance = 7f;
    [SerializeField] float followSprintDistance = 11f;
    [SerializeField] float maxShoothingDistance = 10f;
    [SerializeField] float minShoothingDistance = 3f;

    /// <summary>
    /// Added downward into mov.y on every physics step the CharacterController is active and not
    /// grounded, so the fall speed grows by this amount each step.
    /// </summary>
    float gravity = 1000f;
    /// <summary>
    /// Exclusive upper bound for the enemyLevel roll, derived from the current game level in Awake.
    /// </summary>
    private int levelLimit = 0;
    // ---------- Unity messages ----------
    private void Awake()
    {
        spawnPoints = GameObject.FindGameObjectsWithTag("SpawnP");
        ene = GetComponent<EnemyHealth>();
        rooter = gameObject;
        chara = GetComponent<CharacterController>();
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        anim = GetComponent<Animator>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();

        // Example: m_level 3 gives a limit of 7, so Random.Range(0, 7) yields a level from 0 to 6;
        // m_level 18 gives 22, which is capped to 20, so levels 0 to 19 can be rolled and table
        // indices stay at 19 or below.
        levelLimit = GameManager.m_level + 4;
        if (levelLimit > 20)
        {
            levelLimit = 20;
        }

        // Instantiated prefabs get the "(Clone)" suffix, so only spawned copies of this exact
        // prefab take this branch and get a sword collider and a rolled level.
        if (gameObject.name == "BossGobbler(Clone)")
        {

            // The damaging collider sits on a child of the head bone; it starts disabled and is
            // only switched on through BoxOn.
            sword = transform.Find("root/Gobbler_/Gobbler_ Pelvis/Gobbler_ Spine/Gobbler_ Spine1/Gobbler_ Spine2/Gobbler_ Spine3/Gobbler_ Spine4/Gobbler_ Neck/Gobbler_ Head/Cube").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;
            enemyLevel = Random.Range(0 , levelLimit);
        }

        // The blood position is read here and again each physics step, so hits report where the
        // boss stands now.
        bloodPos = transform.Find("Blood").gameObject.transform.position;
        deathAP = 1f;
        // Starts with the attack collider off, so the boss can't deal damage before an attack
        // turns the box on.
        BoxOff();
    }

    private void OnDisable()
    {
        // Clearing these makes the next enabled FixedUpdate find the player again and re-read the
        // attack and defense values for enemyLevel.
        actorOnce = false;
        statusOnce = false;
    }
    private void OnEnable()
    {
        // NavMeshAgent í–¥ìƒ 
        navMeshAgent = GetComponent<NavMeshAgent>();
        // Turning the agent off and on again makes it bind to the NavMesh at the object's current
        // position after being enabled.
        navMeshAgent.enabled = false;
        navMeshAgent.enabled = true;
    }

    private void FixedUpdate()
    {
        // The player is looked up lazily on the first physics step after enabling, not in Awake.
        if (!actorOnce)
        {
            actorOnce = true;
            actor = GameObject.FindGameObjectWithTag("Player");
        }

        // Stats are read once per enable; enemyLevel picks the row in both static tables.
        if (!statusOnce)
        {
            statusOnce = true;
            if (gameObject.name == "BossGobbler(Clone)")
            {
                enemyAttackPoint = GameManager.enemyAttackPoint1[enemyLevel];
                enemyDP = GameManager.enemyDefensePoint1[enemyLevel];
            }

        }
        // While the agent is active, the CharacterController is switched off unless a side walk or
        // dodge flag is set. When the agent is off, the controller takes over and applies gravity
        // only while airborne.
        if(navMeshAgent.enabled)
        {
            if (!rightWalk && !leftWalk && !dodgeLOK && !dodgeOK && !dodgeROK)
            {
                chara.enabled = false;
            }
        }
        else
        {
            chara.enabled = true;
            if (!chara.isGrounded)
            {
                mov.y -= gravity;
                chara.Move(mov * Time.deltaTime);
            }
        }
        // Player stats are copied every step, so the damage handlers below always use the player's
        // current attack value.
        playerAP = GameManager.totalAttackPoint;
        playerDP = GameManager.currentDefensePoint;
        defenseP = GameManager.currentDefensePoint;
        bloodPos = transform.Find("Blood").gameObject.transform.position;

        gameBegin = manager.GameStart();

        if (gameObject.CompareTag("Enemy") && actor != null)
        {
            PlayerAction playerA = actor.GetComponent<PlayerAction>();
            if (playerA != null)
            {
                attackOK = playerA.AttackOK();
            }
        }
        // Once EnemyHealth reports a kill, both attack colliders are disabled and the Death
        // trigger is set again on every step. The early return stops all movement and attack
        // logic.
        killOnce = ene.KillOnce();
        if (killOnce)
        {
            // swordB is only assigned for the named clone.
            if (sword != null)
            {
                swordB.enabled = false;
            }
            if (sword2 != null)
            {
                swordB2.enabled = false;
            }
            anim.SetTrigger("Death");
            return;
        }

        // Each walk flag resets the destination on every step it stays true. The IsInvoking check
        // schedules its end callback only once: 2 seconds for side walks and 3 seconds for the
        // back walk.
        if (navMeshAgent.isOnNavMesh)
        {
            // These walk flags set a destination on every FixedUpdate they stay true and schedule
            // their end callback once.
            if (rightWalk)
            {
                navMeshAgent.SetDestination(rightPos);
                anim.SetBool("Right", true);
                if (!IsInvoking("RightEnd")) Invoke("RightEnd", 2f);
            }
            if (leftWalk)
            {
                navMeshAgent.SetDestination(leftPos);
                anim.SetBool("Left", true);
                if (!IsInvoking("LeftEnd")) Invoke("LeftEnd", 2f);
            }
            if (backWalk)
            {
                navMeshAgent.SetDestination(backPos);
                anim.SetBool("Back", true);
                if (!IsInvoking("BackEnd")) Invoke("BackEnd", 3f);
            }
        }
     

        // While sidestepping, the boss skips targeting, facing and attacking until RightEnd or
        // LeftEnd clears the flag.
        if (rightWalk || leftWalk)
        {
            return;
        }
        // If any of the three target references is missing, all three are pointed back at the
        // player object.
        if (enemyTarget == null && gameObject.CompareTag("Enemy") || aimTarget == null && gameObject.CompareTag("Enemy") || player == null && gameObject.CompareTag("Enemy"))
        {
            if (actor != null)
            {
                player = actor;
                enemyTarget = player.transform;
                aimTarget = enemyTarget;
            }
        }
        if (player != null && gameObject.CompareTag("Enemy"))
        {
            if (actor != null)
            {
                // These are cleared on every step the player exists, so the far-range search below
                // starts from no wander target each time.
                enemyTarget2 = null;
                aimTarget2 = null;
                dia = actor.transform.position - transform.position;
                diz = Vector3.SqrMagnitude(dia);
                // The square root of the squared length is the straight-line distance to the
                // player. It keeps its last value on steps where actor is null.
                enemyPos = Mathf.Sqrt(diz);
                // Distance bands: over 8 and up to 15 walks toward the player, and over 2 and up
                // to 6 stops and attacks. For example, at 7 units neither band applies, so the
                // agent keeps its previous destination and stopped state.
                if (enemyPos <= 15f && enemyPos > 8f && !backOK)
                {
                    if (navMeshAgent.isOnNavMesh)
                    {
                        navMeshAgent.isStopped = false;
                    }
                    player = actor;
                    walkOK = true;
                    aimTarget = player.transform;
                    enemyTarget = aimTarget;
                    anim.SetBool("Walk", true);
                    // ðŸ”¹ NavMeshê°€ ì´ˆê¸°í™” ë˜ì—ˆëŠ”ì§€ í™•ì¸
                    if (navMeshAgent.isOnNavMesh)
                    {
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                    else
                    {
                        // **NavMeshê°€ ì—†ì„ ë•Œ ê°•ì œë¡œ ì´ë™ ì²˜ë¦¬**
                        if(enemyTarget != null)
                        {
                            Quaternion targetRotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
                            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotateSpeed);
                        }
                        // Fallback when the agent is off the NavMesh: the transform moves straight
                        // toward the target at walkSpeed units per second.
                        transform.position = Vector3.MoveTowards(transform.position, enemyTarget.position, walkSpeed * Time.deltaTime);
                    }
                }

                if (enemyPos <= 6f && enemyPos > 2f && !backOK)
                {
                    if (navMeshAgent.isOnNavMesh)
                    {
                        navMeshAgent.isStopped = true;
                    }
                    walkOK = false;
                    UpdateAttack();
                }

                // Within 4 units, Random.Range(0, 100) equals 0 with a 1-in-100 chance per step.
                // At 50 physics steps per second that starts a back-off about every 2 seconds on
                // average, and BackD ends it 4 seconds later.
                if (enemyPos <= 4f)
                {
                    int rand = UnityEngine.Random.Range(0, 100);
                    if (!backOK && rand == 0)
                    {
                        backOK = true;
                        Debug.Log("BACKMOVE");
                        Invoke("BackD" , 4f);
                    }
                    
                } 
            }
            // During a back-off all targets are dropped and MoveRandomly picks a new random
            // destination on every step.
            if(backOK) {
                enemyTarget = null;
                aimTarget = null;
                player = null;
                MoveRandomly();
            }
            // At 15 units or more the boss wanders. Because enemyTarget2 was cleared above,
            // SearchEnemy runs on each step, and the destination is whatever spawn point that call
            // accepted.
            if (enemyPos >= 15f)
            {
                aimTarget = null;
                enemyTarget = null;
                if(enemyTarget2 == null)
                {
                    enemyS = true;
                    SearchEnemy();
                }
                enemyTarget2 = aimTarget2;
                navMeshAgent.enabled = true;
                anim.SetBool("Walk", true);
                if (enemyTarget2 != null)
                {
                    // ðŸ”¹ NavMeshê°€ ì´ˆê¸°í™” ë˜ì—ˆëŠ”ì§€ í™•ì¸
                    if (navMeshAgent.isOnNavMesh)
                    {
                        navMeshAgent.SetDestination(enemyTarget2.position);
                    }
                    else
                    {
                        // **NavMeshê°€ ì—†ì„ ë•Œ ê°•ì œë¡œ ì´ë™ ì²˜ë¦¬**
                        transform.position = Vector3.MoveTowards(transform.position, enemyTarget2.position, walkSpeed * Time.deltaTime);
                    }
                }
                // 50m ì´ìƒ ë„˜ì–´ê°€ë©´ enemyTarget2 ì‚­ì œ
                if (enemyTarget2 != null && Vector3.Distance(transform.position, enemyTarget2.position) > 50f)
                {
                    enemyS = false;
                    enemyTarget2 = null;
                }

                // searchTime counts up to 8 seconds of far-range steps, then resets to 0 and
                // clears enemyS.
                if (searchTime < 8f)
                {
                    searchTime += Time.deltaTime;
                    if (searchTime >= 8f)
                    {
                        searchTime = 0;
                        enemyS = false;
                    }
                }
            }
        }

        if (enemyTarget != null)
        {
            // Slerp with t = deltaTime * rotateSpeed covers a fixed fraction of the remaining
            // angle each step; with a 0.02 second step and rotateSpeed 5 that is 10 percent.
            Quaternion targetRotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotateSpeed);
        }
        // íƒ€ê²Ÿì´ ì—†ë‹¤ë©´ ê·¸ëƒ¥ SearchEnemy
        if (navMeshAgent.velocity.magnitude < 0.1f && enemyPos >= 15f && enemyTarget2 == null)
        {
            SearchEnemy();
        }

        // Attacking or sidestepping always cancels the shield state.
        if (fireOK || rightWalk || leftWalk)
        {
            shieldOK = false;
        }
        // These are overwritten every step, so UpdateAttack compares against 15 whatever was set
        // in the Inspector.
        maxShoothingDistance = 15f;
        minShoothingDistance = 0f;
    }
    public int EnemyLV()
    {
        return enemyLevel;
    }
    private void MoveRandomly()
    {
        if (!backOK) return;
        Debug.Log("RANDOM");
        // A random point inside a sphere of moveRadius around the boss is snapped to the nearest
        // NavMesh point within moveRadius on area mask 1. If no point is found, the step does
        // nothing.
        Vector3 randomPosition = Random.insideUnitSphere * moveRadius + transform.position;
        if (NavMesh.SamplePosition(randomPosition, out NavMeshHit hit, moveRadius, 1))
        {
            Vector3 targetPosition = hit.position;

            // âœ¨ í˜„ìž¬ ìœ„ì¹˜ì—ì„œ ëª©í‘œ ìœ„ì¹˜ë¡œì˜ ë°©í–¥ ë²¡í„°ë¥¼ ê³„ì‚°
            Vector3 directionToMove = (targetPosition - transform.position).normalized;

            // âœ¨ ê°€ê³ ìž í•˜ëŠ” ë°©í–¥ì„ ë°”ë¼ë³´ëŠ” íšŒì „ì„ ê³„ì‚°
            Quaternion targetRotation = Quaternion.LookRotation(new Vector3(directionToMove.x, 0, directionToMove.z));

            // âœ¨ í˜„ìž¬ íšŒì „ì—ì„œ ëª©í‘œ íšŒì „ìœ¼ë¡œ ë¶€ë“œëŸ½ê²Œ íšŒì „
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);  // íšŒì „ ì†ë„ ì¡°ì •

            // âœ¨ NavMeshAgentë¡œ ì´ë™ ì‹œìž‘
            if (navMeshAgent.isOnNavMesh)  // NavMeshê°€ ì¤€ë¹„ë˜ì—ˆëŠ”ì§€ í™•ì¸
            {
                anim.SetBool("Walk", true);
                navMeshAgent.SetDestination(targetPosition);

               
            }
        }
    }

    private void BackD()
    {
        backOK = false;
    }
    public float EnemyAttackP()
    {
        return enemyAttackPoint;
    }
    /// <summary>
    /// Picks one random spawn point and accepts it only if it is within 50 units; otherwise the
    /// current wander target is left as it was.
    /// </summary>
    private void SearchEnemy()
{
        if (spawnPoints.Length == 0)
        {
            return;
        }
        int rand = Random.Range(0, spawnPoints.Length);
        if (spawnPoints[rand] == null)
        {
            return;
        }
        // 2500 is 50 squared. For example, a point 60 units away gives 3600 and is rejected, while
        // one 40 units away gives 1600 and becomes the target.
        if((transform.position - spawnPoints[rand].transform.position).sqrMagnitude <= 2500) 
        {
            aimTarget2 = spawnPoints[rand].transform;
            enemyTarget2 = aimTarget2;
        } 
    }
    public bool Sword1()
    {
        // colA is raised by BBoxOn and cleared by BBoxOff and AttackDelay.
        return colA;
    }
    public bool AttackR()
    {
        return fireOK;
    }
    public bool BigDamage()
    {
        return bigDamage;
    }

    /// <summary>
    /// Ends a back walk by clearing all three walk flags and their animator bools; unlike RightEnd
    /// and LeftEnd it doesn't try an attack.
    /// </summary>
    private void BackEnd()
    {
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        anim.SetBool("Back", false);
        backWalk = false;
        leftWalk = false;
        rightWalk = false;
    }

    public GameObject Rooter()
    {
        return rooter;
    }
    public bool Breaker()
    {
        return enemyBreaker;
    }

    public void Reaction()
    {
        anim.SetTrigger("React");
    }
    public float AttackReturn()
    {
        return 15f;
    }
    /// <summary>
    /// Sets both the breaker flag read through Breaker and the flag read through Sword1.
    /// </summary>
    public void BBoxOn()
    {
        enemyBreaker = true;
        colA = true;
    }
    public void BBoxOff()
    {
        enemyBreaker = false;
        colA = false;
    }
    public float DefenseReturn()
    {
        return 0.3f;
    }
    public void DamageAnim()
    {
        anim.SetTrigger("Damage");
    }
    /// <summary>
    /// Clears the attack-in-progress flag and both sword colliders; until this or FireDelay runs,
    /// fireOK blocks every new attack roll in UpdateAttack.
    /// </summary>
    public void AttackDelay()
    {
        fireOK = false;
        colA = false;
        BoxOff();
        BoxOff2();
    }
    /// <summary>
    /// Ends a side walk and immediately tries an attack, which does nothing if the target or
    /// NavMesh checks in UpdateAttack fail.
    /// </summary>
    private void RightEnd()
    {
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        rightWalk = false;
        leftWalk = false;
        backWalk = false;
        UpdateAttack();
    }
    private void LeftEnd()
    {
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        leftWalk = false;
        rightWalk = false;
        backWalk = false;
        UpdateAttack();
    }
    public void Ground()
    {

    }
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

    public void FootP()
    {
        AudioSource.PlayClipAtPoint(footSound,transform.position, 2f);
    }
    // Attack box colider
    public void BoxOff()
    {
        // sword and swordB are assigned together in Awake, so a non-null sword means the collider
        // reference is set.
        if (sword != null)
        {
            swordB.enabled = false;
        }
    }
    public void BoxOn()
    {
        if (sword != null)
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

    private void ShieldDelay()
    {
        shieldOK = false;
    }

    private void DamageDelay()
    {
        damageOnce = false;
    }

    public void ShieldE()
    {
    }

    public bool Attack()
    {
        return fireOK;
    }

    private void FireDelay()
    {
        fireOK = false;
    }
    public bool Shield()
    {
        return shieldOK;
    }

    public void BackA()
    {
    }

    private void SearchEnemy2()
    {
        player = actor;
        if (player != null)
        {
            aimTarget = player.transform;
            enemyTarget = aimTarget;
        }

    }
    protected virtual void UpdateAIStates()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (enemyTarget != null)
        {
            UpdateFollow();

        }
        else
        {
            navMeshAgent.speed = runSpeed;
        }
    }
    /// <summary>
    /// Sets agent speed by distance tier and then tries an attack, unless the target is tagged
    /// "Dummy".
    /// </summary>
    protected virtual void UpdateFollow()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (enemyTarget == null || !navMeshAgent.enabled)
        {
            return;
        }

        distance = Vector3.Distance(transform.position, enemyTarget.position);
        navMeshAgent.stoppingDistance = stoppingFollowDistance;

        // Example with the defaults: at 4 units the speed is 1, at 6 it is 3, at 10 it is 5, and
        // at 12 none of the tiers match, so the previous speed is kept.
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
        if (player != null && gameObject.CompareTag("Enemy") && player.CompareTag("Dummy"))
        {
            return;
        }

        UpdateAttack();
    }

    /// <summary>
    /// Spawns the crack effect at effectPoint and destroys it after 2 seconds; it is skipped while
    /// a hit is being processed.
    /// </summary>
    public void Effect()
    {
        if (damageOnce) return;
        Destroy(Instantiate(crackEffect, effectPoint.transform.position, effectPoint.transform.rotation), 2f);
    }

    public void BodyA() {
    }
    
    public void DodgeN()
    {
    }

    /// <summary>
    /// Rolls whether and how to attack; it needs a living boss, a target and an agent that is
    /// enabled and on the NavMesh.
    /// </summary>
    public void UpdateAttack()
    {
        
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (enemyTarget == null || !navMeshAgent.enabled || !navMeshAgent.isOnNavMesh)
        {
            return;
        }
        dia3 = enemyTarget.position - transform.position;
        diz3 = Vector3.SqrMagnitude(dia3);
        enemyPos3 = Mathf.Sqrt(diz3);
        var state = anim.GetCurrentAnimatorClipInfo(0);

        // maxShoothingDistance is forced to 15 each step, so this branch covers every target
        // closer than 15 units.
        if (enemyPos3 < maxShoothingDistance)
        {
            int chance = Random.Range(0, 100);
            // A chance value of 0 to 39 (40 percent) starts an attack when the boss is neither
            // shielding nor attacking. attackType runs from 1 to 14: values 1 to 5 fire Fire, 6 to
            // 10 fire Combo and 11 to 14 fire Combo2. No reset is scheduled on this path.
            if (chance < 40 && !shieldOK && !fireOK)
            {
                navMeshAgent.isStopped = true;
                int attackType = Random.Range(1, 15);
                if (attackType < 6)
                {
                    navMeshAgent.isStopped = true;
                    anim.SetTrigger("Fire");
                    fireOK = true;
                }
                else if (attackType >= 6 && attackType <= 10)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo");
                }
                else
                {
                    fireOK = true;
                    anim.SetTrigger("Combo2");
                }
            }
            // A chance value of 80 to 99 rolls again from 60 to 99: 60 to 69 gives Combo and 70 to
            // 79 gives Combo2, each with AttackDelay 0.8 seconds later, and 80 to 99 gives
            // nothing. This block can't overlap the 40-percent one, since chance can't be both
            // below 40 and at least 80.
            if (gameObject.CompareTag("Enemy") && chance >= 80)
            {
                int rand = Random.Range(60, 100);
                if (rand >= 60 && rand < 70 && !shieldOK && !fireOK)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo");
                    Invoke("AttackDelay", 0.8f);
                }
                if (rand >= 70 && rand < 80 && !shieldOK && !fireOK)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo2");
                    Invoke("AttackDelay", 0.8f);
                    return;
                }
            }
        }
        else if (enemyPos3 <= maxShoothingDistance)
        {
            int chance = Random.Range(0, 100);
            if (chance < 40 && !shieldOK && !fireOK)
            {
                navMeshAgent.isStopped = true;
                int attackType = Random.Range(1, 15);
                if (attackType < 6)
                {
                    navMeshAgent.isStopped = true;
                    anim.SetTrigger("Fire");
                    fireOK = true;
                }
                else if (attackType >= 6 && attackType <= 10)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo");
                }
                else
                {
                    fireOK = true;
                    anim.SetTrigger("Combo2");
                }
            }
            if (gameObject.CompareTag("Enemy") && chance >= 80)
            {
                int rand = Random.Range(60, 100);
                if (rand >= 60 && rand < 70 && !shieldOK && !fireOK)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo");
                    Invoke("AttackDelay", 0.8f);
                }
                if (rand >= 70 && rand < 80 && !shieldOK && !fireOK)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo2");
                    Invoke("AttackDelay", 0.8f);


                }
            }
        }
    }
    /// <summary>
    /// Player weapon triggers tagged Claw1, Claw2 and Claw3 deal 20, 40 and 60 percent of the
    /// player's attack, minus this boss's defense. Damage is applied only while damageOnce is
    /// clear.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (gameObject.CompareTag("Enemy"))
        {

            if (killOnce)
            {
                anim.SetTrigger("Death");
                return;
            }

        }

        if (gameObject.CompareTag("Enemy"))
        {

            if (other.gameObject.tag == "Claw1" && !damageOnce)
            {
                damageOnce = true;
                anim.CrossFade("damage_A", 0.2f);
                // Example: playerAP 100 and enemyDP 10 give 20 - 10 = 10 for Claw1; Claw2 would
                // give 30 and Claw3 50.
                float temAP = playerAP * 0.2f;
                float selAP = temAP - enemyDP;

                GetComponent<EnemyHealth>().TakeDamage(transform.position, transform.position, selAP, other, null);

                // Clearing damageOnce after 0.2 seconds limits the boss to one accepted hit per
                // window, so a weapon that stays inside the trigger can't hit on every frame.
                Invoke("DamageDelay", 0.2f);
            }
            if (other.gameObject.tag == "Claw2" && !damageOnce)
            {
                damageOnce = true;
                anim.CrossFade("damage_A", 0.2f);
                float temAP = playerAP * 0.4f;
                float selAP = temAP - enemyDP;
                GetComponent<EnemyHealth>().TakeDamage(transform.position, transform.position, selAP, other, null);

                Invoke("DamageDelay", 0.2f);
            }
            if (other.gameObject.tag == "Claw3" && !damageOnce)
            {
                damageOnce = true;
                anim.CrossFade("damage_A", 0.2f);
                float temAP = playerAP * 0.6f;
                float selAP = temAP - enemyDP;
                GetComponent<EnemyHealth>().TakeDamage(transform.position, transform.position, selAP, other, null);

                Invoke("DamageDelay", 0.2f);
            }
        } 
    }

    public void Mat()
    {
    }

    public void DodgeA()
    {
        dodgeLOK = false;
        dodgeROK = false;
        dodgeOK = false;
        foward = false;
    }
    public void Slash1()
    {
    }

    public void Dodge1()
    {
    }
    public void Dodge2()
    {
    }
    public void Dodge3()
    {
    }
    public void Dodge4()
    {
    }
    public void AnimE()
    {
    }

    public void StaminaMinus()
    {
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

    public void Land()
    {
    }

    public void EraseEnd()
    {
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
    /// Unless the boss is shielding, a hit from any object turns the boss toward the root of that
    /// object and applies the player's full attack at the Blood marker's position.
    /// </summary>
    public void EnemyHit(GameObject other)
    {
        if (!damageOnce && !shieldOK)
        {
            damageOnce = true;
            player = null;
            enemyTarget = null;
            player = other.gameObject.transform.root.gameObject;
            enemyTarget = player.transform;
            anim.SetTrigger("Damage");
            ene.TakeDamage(bloodPos, bloodPos, playerAP, other.gameObject.GetComponent<MeshCollider>(), null);

            Invoke("DamageDelay", 0.2f);
            way2 = false;
        }
    }
    /// <summary>
    /// Sword particles tagged "SwordP" deal the full player attack through TakeDamage2. The
    /// particle system's parent object is then destroyed, so one projectile hits at most once.
    /// </summary>
    void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag == "SwordP" && !damageOnce && !shieldOK)
        {
            damageOnce = true;
            anim.CrossFade("damage_A", 0.2f);
            ene.TakeDamage2(transform.position, transform.position, playerAP, null, null);

            Destroy(other.gameObject.transform.parent.gameObject);
            Invoke("DamageDelay", 0.2f);
        }
    }

    //SInglePlayer Damage
    public void EnemyHit2(Vector3 other2, GameObject other)
    {
        // Death is re-checked here because this can be called between physics steps.
        killOnce = ene.KillOnce();
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (!damageOnce && !shieldOK)
        {
            damageOnce = true;
            SwordCollider swordCollider = other.gameObject.GetComponent<SwordCollider>();
            // The attacker is taken from the SwordCollider only when the boss already has a player
            // reference, and that collider is switched off so it can't hit again.
            if (player != null)
            {
                player = swordCollider.Rooter();
                swordCollider.Off();
                enemyTarget = player.transform;
            }

            // Objects named "Troll(Clone)" skip the damage crossfade but still take the damage.
            if (gameObject.name != "Troll(Clone)")
            {
                anim.CrossFade("damage_A", 0.2f);
            }
            ene.TakeDamage(bloodPos, bloodPos, playerAP, other.gameObject.GetComponent<MeshCollider>(),null);

            Invoke("DamageDelay", 0.2f);
        }
        else if (!damageOnce && shieldOK)
        {
            damageOnce = true;
            SwordCollider swordCollider = other.gameObject.GetComponent<SwordCollider>();
            if (player != null)
            {
                player = swordCollider.Rooter();
                swordCollider.Off();
                enemyTarget = player.transform;
            }
            Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation), 0.8f);
            ene.TakeDamage(bloodPos, bloodPos, playerAP * 0.5f, other.gameObject.GetComponent<MeshCollider>(), null);
            anim.SetTrigger("SDamage");
            audioSource.PlayOneShot(blockSound);
            Invoke("DamageDelay", 0.2f);
        }
       
    }
}
