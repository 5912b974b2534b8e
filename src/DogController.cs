/*
 * Drives a dog on a NavMeshAgent that finds the nearest object tagged Enemy, walks toward it and
 * plays random attack animations, switching its claw BoxColliders on and off. Update does the
 * per-frame work: it waits for GameManager to report the game started, pulls the dog down through
 * a CharacterController until grounded, checks EnemyHealth for death, and then attacks, chases or
 * wanders by distance to enemyTarget. Timing flags such as attackA, attackOK, fireOK and
 * damageOnce are set when an action starts and cleared by Invoke callbacks a fraction of a second
 * to two seconds later, which throttles attacks and hits. Sword and fire-particle hits retarget
 * the dog and pass damage to EnemyHealth.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(AudioSource))]
public class DogController : MonoBehaviour
{
    [SerializeField] private float walkSpeed = 1.7f;
    [SerializeField] private float walkStepLength = 1.5f;
    [SerializeField] private float runSpeed = 1.7f;
    [SerializeField] private float runStepLength = 1.5f;
    [SerializeField] private float sprintSpeed = 1.7f;
    [SerializeField] private float sprintStepLength = 1.5f;
    [SerializeField] private float stepInterval = 5.0f;
    [SerializeField] private float rotateSpeed = 5;
    [SerializeField] private bool canCrouch = true;
    [SerializeField] private float crouchSpeed = 1.5f;
    [SerializeField] private float crouchStepLength = 2.0f;
    [SerializeField] private float changePositionDelay = 3.0f;
    /// <summary>
    /// Distance bands used by UpdateFollow to pick walk, run or sprint speed; the first band that
    /// contains the distance wins.
    /// </summary>
    [SerializeField] private float followWalkDistance = 500.0f;
    [SerializeField] private float followRunDistance = 500.0f;
    [SerializeField] private float followSprintDistance = 500.0f;
    [SerializeField] private float stoppingFollowDistance;
    /// <summary>
    /// Upper distance for the Fire/Fire2 roll in UpdateAttack; the roll also needs the distance to
    /// be above zero.
    /// </summary>
    [SerializeField] private float maxShoothingDistance = 3.0f;
    [SerializeField] private float minShoothingDistance;

    [SerializeField] private Transform target;
    private bool walkOK;
    private bool fireOK;
    GameObject[] monster2 = new GameObject[50];
    GameObject[] monster3 = new GameObject[30];
    /// <summary>
    /// Downward speed applied while airborne; at 60 frames per second, 1800 × 0.0167 moves the dog
    /// about 30 units per frame.
    /// </summary>
    private float gravity = 1800;

    /// <summary>
    /// With these defaults a target 10 units away is chased, and one 5 units away gets an attack
    /// roll each frame.
    /// </summary>
    public float detectionRange = 17.0f;
    public float attackRange = 7.0f;
    public float attackCooldown = 1.3f;
    private float damageMG = 1;

    private NavMeshAgent navMeshAgent;
    private AudioSource audioSource;
    private bool rightWalk;
    private bool leftWalk;
    private bool backWalk;
    private Vector3 rightPos;
    private Vector3 leftPos;
    private Vector3 backPos;
    private Transform enemyTarget;
    private Transform aimTarget;
    private Transform aimTarget2;
    private Transform enemyTarget2;
    private float speed;
    private bool isCrouch;
    private float stepCycle;
    private float nextStep;
    private RaycastHit raycastHit;
    private bool nextCrouch;
    private float cacheChangePositionDelay;
    private GameObject player;
    private bool targeting;
    private GameObject enemyT;
    private bool reloadOnce;
    private int monstLen;
    private GameObject area;
    private int hpDummy;
    private int monstLen2;
    private int monstLen3;
    private float tmpDis;
    private float tmpDis2;
    private float tmpDis4;
    private float nearDis2;
    private float nearDis4;
    private float nearDis;
    private GameObject targetObj;
    private bool isGrounded;
    private GameObject enemyMaster;
    private GameObject gameManager;
    private GameManager manager;
    private bool gameStart;
    private Animator anim;
    private float searchCounter;
    private float enemyDistance;
    private bool soundOK;
    private bool clearOK;
    private CharacterController chara;
    private Vector3 mov;
    private float distance;
    private Vector3 dia;
    private float diz;
    private float enemyPos;
    private float distanceToPlayer;
    private PlayerAction playerA;
    private bool killOnce;
    private float lastAttackTime;
    private SkinnedMeshRenderer meshC;
    private Vector3 bloodPos;
    private float playerAP;
    public AudioClip footSound;
    public GameObject clawL;
    public GameObject clawR;
    public GameObject clawU;
    public AudioClip swordSwingSound;
    private BoxCollider boxL;
    private BoxCollider boxR;
    private BoxCollider boxU;
    private bool attackOK;
    private Rigidbody rigid;
    private bool shieldOK;
    private bool damageOnce;
    private bool fireEffectOn;
    private bool electricEffectOn;
    private bool poisonEffectOn;
    private bool randomOK;
    private float randomTime;
    /// <summary>
    /// Gate for the attack roll in Update; set when a roll succeeds and cleared by AttackA two
    /// seconds later.
    /// </summary>
    private bool attackA;
    private int robotTypeNumber;
    private float playerAP1;
    private float playerAP2;
    private float enemyDP;
    private Vector3 dia2;
    private float diz2;
    private float playerPos;
    /// <summary>
    /// While true, Update disables both claw colliders and does nothing else.
    /// </summary>
    private bool inBatTime;
    private bool effectOn;
    private int swordType;

    protected virtual void Awake()
    {
        // The blood point is half a unit above the dog; EnemyHit2 takes it again at each hit.
        bloodPos = transform.position + new Vector3(0, 0.5f, 0);
        // Claw colliders start disabled so they only deal contact while an attack switches them
        // on.
        boxR = clawR.GetComponent<BoxCollider>();
        boxR.enabled = false;
        boxL = clawL.GetComponent<BoxCollider>();
        boxL.enabled = false;
        rigid = GetComponent<Rigidbody>();
        chara = GetComponent<CharacterController>();
        // Find returns null when no object has this name, and the next line would then throw.
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        anim = GetComponent<Animator>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();
        stepCycle = 0;
        // With stepCycle at 0 this leaves nextStep at 0.
        nextStep = stepCycle / 2;
        cacheChangePositionDelay = changePositionDelay;
    }
    public void AttackMinus()
    {
        

    }
    protected virtual void Update()
    {
        gameStart = manager.GameStart();
        if (!inBatTime)
        {
            damageMG = 1;
        }
        if (!inBatTime)
        damageMG = 0.5f;
        if(inBatTime)
        {
            boxL.enabled = false;
            boxR.enabled = false;
        }
        if(inBatTime)
        {
            return;
        }
        if (!gameStart || clearOK )
        {
            return;
        }
        // While airborne the agent is disabled so the CharacterController can move the dog; the
        // grounded branch below turns the agent back on and makes the Rigidbody kinematic.
        if (!chara.isGrounded && chara.enabled)
        {
            mov = Vector3.zero;
            mov.y -= gravity;
            chara.Move(mov * Time.deltaTime);
            navMeshAgent.enabled = false;
        }
        if (chara.isGrounded)
        {
            rigid.useGravity = false;
            rigid.isKinematic = true;
            navMeshAgent.enabled = true;
        }
        playerAP1 = 15;
        playerAP = 15;
        EnemyAI.EnemyHealth health = GetComponent<EnemyAI.EnemyHealth>();
        // After death, each frame keeps the claws off, retriggers Death and skips all movement.
        killOnce = health.KillOnce();
        if (killOnce)
        {
            boxL.enabled = false;
            boxR.enabled = false;
            anim.SetTrigger("Death");
            return;
        }
        // The Player-tagged object is looked up every frame; player and playerA stay at their last
        // values when none exists.
        player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            playerA = player.GetComponent<PlayerAction>();

        }
        // Unity's == also reports a destroyed target as null, so losing the current target
        // restarts the search. The coroutine runs up to its first yield at once, so a nearby Enemy
        // is assigned within this same frame.
        if (enemyTarget == null)
        {
            StartCoroutine("SearchEnemy2");
        }
        if (enemyTarget != null)
        {
            dia = enemyTarget.position - transform.position;
            diz = Vector3.SqrMagnitude(dia);
            distanceToPlayer = Mathf.Sqrt(diz);
        }
        // With no target yet, distanceToPlayer keeps its last value, starting at 0, which lands in
        // the attack branch and falls through to RandomMovement.
        if (distanceToPlayer < detectionRange)
        {

            if (distanceToPlayer < attackRange)
            {

                // Range(0, 20) returns 0 to 19, so 5 of 20 values pass: a 25% chance per frame
                // while attackA is clear.
                if (UnityEngine.Random.Range(0, 20) < 5 && attackA == false)
                {
                    attackA = true;
                    if (enemyTarget != null)
                    {
                        MoveTowardsPlayer();
                        Quaternion rotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
                        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateSpeed);
                    }
                    AttackPlayer();
                    Invoke("AttackA", 2);
                }
                else
                {
                    anim.SetBool("Walk", true);
                    if (enemyTarget == null)
                    {
                        RandomMovement();
                    }
                    else
                    {
                        MoveTowardsPlayer();
                    }

                }
            }
            else
            {
                anim.SetBool("Walk", true);
                MoveTowardsPlayer();
            }

        }
    }
   
    public void ShieldDelay()
    {

    }
    /// <summary>
    /// Invoked two seconds after a successful attack roll to reopen that roll.
    /// </summary>
    void AttackA()
    {

        attackA = false;
    }
    public Transform Enemytarget()
    {
        return enemyTarget;
    }
    public void FireDelay()
    {
   

    }
    

    public void ShieldE()
    {

    }
    /// <summary>
    /// Turns a fraction of the remaining angle per frame; with rotateSpeed 5 at 60 frames per
    /// second that is about 0.08, so the turn eases in over several frames.
    /// </summary>
    void MoveTowardsPlayer()
    {
        anim.SetBool("Walk", true);

        if (enemyTarget != null)
        {
            Quaternion rotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateSpeed);
            navMeshAgent.SetDestination(enemyTarget.position);
        }
    }
    

    public void BackA()
    {
        

    }
    /// <summary>
    /// BoxOn/BoxOff drive the right claw and BoxOn2/BoxOff2 the left; AttackDelay also switches the
    /// right claw off.
    /// </summary>
    public void BoxOn()
    {
        boxR.enabled = true;

    }
    public void BoxOff()
    {
        boxR.enabled = false;
    }

    public void BoxOn2()
    {
        boxL.enabled = true;

    }
    public void BoxOff2()
    {
        boxL.enabled = false;
    }
    public void StaminaMinus()
    {
        

    }
    /// <summary>
    /// attackOK blocks new attack triggers until AttackDelay clears it one second later.
    /// </summary>
    void AttackPlayer()
    {

        if (!attackOK)
        {
            attackOK = true;

            // The integer overload excludes the upper bound, so a is 0 or 1, choosing Attack1 or
            // Attack2.
            int a = UnityEngine.Random.Range(0, 2);
            if (a == 0)
            {
                anim.SetTrigger("Attack1");
            }
            if (a == 1)
            {
                anim.SetTrigger("Attack2");
            }
            if (a == 2)
            {
                anim.SetTrigger("Attack3");
            }
            if (a == 3)
            {
                anim.SetTrigger("Attack4");
            }
            if (a == 4)
            {
                anim.SetTrigger("Attack5");
            }
            Invoke("AttackDelay", 1);
        }
    }
    public void DodgeA()
    {
        

    }
    /// <summary>
    /// Picks a point up to 10 units from the dog and asks the NavMesh for the nearest walkable spot
    /// within 10 units of it.
    /// </summary>
    void RandomMovement()
    {
        Vector3 randomDirection = UnityEngine.Random.insideUnitSphere * 10f + transform.position;
        anim.SetBool("Walk", true);
        NavMeshHit hit;
        NavMesh.SamplePosition(randomDirection, out hit, 10f, NavMesh.AllAreas);
        // SetDestination is only called while the agent is placed on a NavMesh.
        if (navMeshAgent.isOnNavMesh)
        {
            navMeshAgent.SetDestination(hit.position);
        }
        
    }
    
    void FixedUpdate() 
    {
        
    }
    /// <summary>
    /// Same nearest-object scan as SearchEnemy2 but over Dummy-tagged objects into enemyTarget2,
    /// which is cleared again after seven seconds.
    /// </summary>
    IEnumerator SearchEnemy()
    {
        GameObject[] Monsters = GameObject.FindGameObjectsWithTag("Dummy");
        monstLen = Monsters.Length;

        if (monstLen != 0)
        {
            nearDis = 0;
            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Dummy"))
            {
                tmpDis = Vector3.Distance(enemy.transform.position, transform.position);
                if (nearDis == 0 || nearDis > tmpDis)
                {
                    nearDis = tmpDis;
                    targetObj = enemy;
                }
            }
            enemyTarget2 = targetObj.transform;

        }
        yield return new WaitForSeconds(7);
        enemyTarget2 = null;
    }

    IEnumerator SearchEnemy2()
    {
        GameObject[] Monsters = GameObject.FindGameObjectsWithTag("Enemy");
        monstLen = Monsters.Length;

        if (monstLen != 0)
        {
            // A nearDis of 0 means no candidate yet, so the first enemy is always taken and later
            // ones replace it only when strictly closer.
            nearDis = 0;
            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                tmpDis = Vector3.Distance(enemy.transform.position, transform.position);
                if (nearDis == 0 || nearDis > tmpDis)
                {
                    nearDis = tmpDis;
                    targetObj = enemy;
                }
            }
            enemyTarget = targetObj.transform;


        }
        yield return new WaitForSeconds(7);
    }
    void BackEnd()
    {
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        anim.SetFloat("Back", 0.0f);
        backWalk = false;
    }
    /// <summary>
    /// Ends an attack window: reopens shooting and attacking and switches the right claw off.
    /// </summary>
    public void AttackDelay()
    {
        fireOK = false;
        attackOK = false;
        boxR.enabled = false;
    }
    /// <summary>
    /// RightEnd, LeftEnd and BackEnd each clear both side animator bools and their own walk flag;
    /// BackEnd also resets the Back float.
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
    /// <summary>
    /// Plays only while soundOK is set, which happens while the dog is inside a Rader-tagged
    /// trigger.
    /// </summary>
    public void AttackSound()
    {
        if (soundOK != false)
        {
            audioSource.PlayOneShot(swordSwingSound);
        }

    }
    public void FootP()
    {
        
       AudioSource.PlayClipAtPoint(footSound, transform.position, 2.0f);
    }
    public void LBoxOn()
    {
        boxL.enabled = true;
    }
    public void LBoxOff()
    {
        boxL.enabled = false;
    }
    public void UBoxOn()
    {
        boxU.enabled = true;
    }
    public void UBoxOff()
    {
        boxU.enabled = false;
    }

    protected virtual void UpdateAIStates()
    {
        if (enemyTarget == null)
        {

            if (enemyTarget != null)
            {
                UpdateFollow();
                return;
            }
           
            navMeshAgent.speed = runSpeed;
        }
    }
    /// <summary>
    /// With the default bands all at 500, any distance up to 500 uses walkSpeed and a larger one
    /// leaves the speed unchanged.
    /// </summary>
    protected virtual void UpdateFollow()
    {
        if (enemyTarget == null || !navMeshAgent.enabled)
        {
            return;
        }
             Quaternion rotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateSpeed);
        // Calculate the distance
        distance = Vector3.Distance(transform.position, enemyTarget.position);

        // Make sure the stopping distance is set properly
            navMeshAgent.stoppingDistance = stoppingFollowDistance;

        // We get slower as we get closer to our target to allow a more smoother transition from running to standing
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
        GameObject player22 = GameObject.FindGameObjectWithTag("Player");
        // A Friend-tagged dog whose stored player is still the current Player-tagged object stops
        // here without attacking.
        if (gameObject.tag == "Friend" && player == player22)
        {
            return;
        }
        if (gameObject.tag == "Enemy" && player.tag == "Dummy")
        {
            return;
        }
        UpdateAttack();
        if (player == null && gameObject.tag == "Friend")
        {
            StartCoroutine("SearchEnemy3");
        }
    }

    public void JumpA()
    {
        anim.SetTrigger("Jump2");

    }

    protected virtual void UpdateAttack()
    {
        // Side-stepping (leftWalk or rightWalk) or an agent off the NavMesh suspends attacking
        // entirely.
        if (enemyTarget == null || !navMeshAgent.enabled || leftWalk || rightWalk || !navMeshAgent.isOnNavMesh)
        {
            return;

        }
        EnemyAI.EnemyHealth health = GetComponent<EnemyAI.EnemyHealth>();
        killOnce = health.KillOnce();
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;

        }
        distance = Vector3.Distance(transform.position, enemyTarget.position);
        // Values 1 to 49 chase or halt by distance; a 0, one chance in 50, stops the agent for
        // this frame.
        int randNumber = UnityEngine.Random.Range(0, 50);
        if (randNumber != 0)
        {

            if (distance < 25.0f && distance > 1.5f && fireOK != true)
            {
                walkOK = true;
                navMeshAgent.isStopped = false;
                anim.SetBool("Walk", true);
                navMeshAgent.SetDestination(enemyTarget.position);
            }
            else if (distance < 1.5f)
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
        // Half the time inside shooting range, 40 of 70 values trigger Fire or Fire2 and set
        // fireOK, which blocks further shots and chasing until AttackDelay clears it.
        if (UnityEngine.Random.Range(0, 10) < 5 && distance > 0.0f && distance < maxShoothingDistance)
        {

            int randAnim = UnityEngine.Random.Range(0, 70);
            anim.SetBool("Walk", true);
            if (randAnim < 40 && fireOK != true)
            {
                navMeshAgent.isStopped = true;
                int shootingType = UnityEngine.Random.Range(0, 2);
                if (shootingType== 0)
                anim.SetTrigger("Fire");
                if (shootingType == 1)
                anim.SetTrigger("Fire2");
                
                fireOK = true;
            }
            Quaternion rotation = Quaternion.LookRotation(enemyTarget.position - transform.position);

            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateSpeed);
        }
        else if (distance <= maxShoothingDistance)
        {
            anim.SetBool("Walk", true);
            if (UnityEngine.Random.Range(0, 70) < 40 && fireOK != true)
            {
                navMeshAgent.isStopped = true;
                int shootingType = UnityEngine.Random.Range(0, 2);
                if (shootingType == 0)
                    anim.SetTrigger("Fire");
                if (shootingType == 1)
                    anim.SetTrigger("Fire2");
                fireOK = true;
            }
              

           
        }
    }
    private void OnTriggerEnter(Collider other)
    {
       

        
    }
    public void ShieldOn()
    {
        shieldOK = true;

    }

    public bool ShieldOK()
    {
        return shieldOK;
    }

    /// <summary>
    /// Needs player to have been found by Update; it retargets the dog onto the player.
    /// </summary>
    public void PlayerTarget()
    {
        enemyTarget = player.transform;
    }
    private void OnTriggerStay(Collider other)
    {
    
        // Every overlapping collider reports here, so soundOK follows whichever collider's stay
        // callback ran last in the physics step.
        if (other.gameObject.tag == "Rader")
        {

            soundOK = true;
        }
        else
        {
            soundOK = false;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Rader")
        {

            soundOK = false;
        }
    }
    public void AttackDelay2()
    {
      
        attackOK = false;
    }
    /// <summary>
    /// A Fire particle hit destroys the particle's root object, and damageOnce ignores further hits
    /// for 0.25 seconds.
    /// </summary>
    void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.CompareTag("Fire"))
        {

            if (damageOnce != true)
            {
                damageOnce = true;
                Destroy(other.gameObject.transform.root.gameObject);
                EnemyAI.EnemyHealth health = GetComponent<EnemyAI.EnemyHealth>();
                Invoke("DamageDelay", 0.25f);

                return;
            }


        }
    }
    /// <summary>
    /// Clears the shared hit lock, so a sword hit and a particle hit cannot both land inside one
    /// lock window.
    /// </summary>
    void DamageDelay()
    {
        damageOnce = false;
    }
    /// <summary>
    /// Four seconds after starting, clears the FireE animator flag and all three effect flags.
    /// </summary>
    IEnumerator FDelay()
    {
        yield return new WaitForSeconds(4);
        anim.SetBool("FireE", false);
        fireEffectOn = false;
        electricEffectOn = false;
        poisonEffectOn = false;

    }
    /// <summary>
    /// Only one hit is taken per 0.2 second window; when a player is known, the dog turns on the
    /// sword's Rooter and switches that sword off.
    /// </summary>
    public void EnemyHit2(Vector3 other2, GameObject other)
    {
        if (damageOnce != true)
        {
            damageOnce = true;
            SwordCollider swordCollider = other.gameObject.GetComponent<SwordCollider>();

            if (player != null)
            {
                player = swordCollider.Rooter();
                swordCollider.Off();
                enemyTarget = player.transform;
            }
            anim.CrossFade("damage_A", 0.2f);
            EnemyAI.EnemyHealth health = GetComponent<EnemyAI.EnemyHealth>();


            // Damage uses the fixed playerAP of 15, set each Update, and the dog's current blood
            // point.
            bloodPos = transform.position + new Vector3(0, 0.5f, 0);
            health.TakeDamage(bloodPos, bloodPos, playerAP, other.gameObject.GetComponent<MeshCollider>());
            Invoke("DamageDelay", 0.2f);
            return;

        }

    }
}
