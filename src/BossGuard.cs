/*
 * Drives a sword-wielding enemy. Update applies gravity through the CharacterController, switches
 * the NavMeshAgent off while the body is airborne, and reads the game state and the player's
 * attack flag. FixedUpdate picks a target and runs UpdateAIStates, UpdateFollow and UpdateAttack
 * in that order, then moves the body for dodges and lunges. Each action is a bool flag (fireOK,
 * shieldOK, dodgeOK, dodgeLOK, dodgeROK, foward, rightWalk, leftWalk) that blocks most other
 * actions until a delay method or a public method clears it. Public parameterless methods toggle
 * colliders, play sounds and spawn effects. OnTriggerEnter turns weapon contacts into
 * EnemyAI.EnemyHealth calls, spaced out by the damageOnce flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;

public class BossGuard : MonoBehaviour
{
    NavMeshAgent navMeshAgent;
    AudioSource audioSource;
    Animator anim;
    [SerializeField]
    float walkSpeed = 1.0f;
    [SerializeField]
    float walkStepLength = 1.5f;
    [SerializeField]
    float runSpeed = 3.0f;
    [SerializeField]
    float runStepLength = 1.2f;
    [SerializeField]
    float sprintSpeed = 5.0f;
    [SerializeField]
    float sprintStepLength = 1.0f;
    [SerializeField]
    float stepInterval = 5.0f;
    [SerializeField]
    float rotateSpeed = 5.0f;
    [SerializeField]
    private bool canCrouch = true;
    [SerializeField]
    private float crouchSpeed = 1.5f;
    [SerializeField]
    private float crouchStepLength = 2.0f;
    [SerializeField]
    private float changePositionDelay = 3.0f;
    /// <summary>
    /// Current chase target. UpdateAIStates follows it only while it is non-null, and SearchEnemy2
    /// clears it 20 s after choosing.
    /// </summary>
    Transform enemyTarget;
    public AudioClip walkSound;
    GameObject player;

    public AudioClip swordSwingSound;
    /// <summary>
    /// Set when an attack trigger fires and cleared only by AttackDelay. While it is set,
    /// FixedUpdate stops the agent and most other actions are refused.
    /// </summary>
    bool fireOK;
    float distance;
    [SerializeField]
    float stoppingFollowDistance = 3.0f;
    [SerializeField]
    float followWalkDistance = 5.0f;
    [SerializeField]
    float followRunDistance = 7.0f;
    [SerializeField]
    float followSprintDistance = 11.0f;
    Transform currentTarget;
    public AudioClip blockSound;
    public AudioClip kickSound;
    /// <summary>
    /// True while blocking. It is cleared by ShieldDelay 0.6 s after a block choice, or by ShieldE.
    /// OnTriggerEnter uses it to choose between a blocked sword hit and a full one.
    /// </summary>
    bool shieldOK;
    bool backMove;
    GameObject gameManager;
    GameManager manager;
    GameObject body;
    GameObject body2;
    AudioSource footS;
    public GameObject smokeEffect;
    public AudioClip footSound;
    public GameObject bladeEffect;
    public AudioClip dodgeSound;
    [SerializeField]
    float maxShoothingDistance = 10f;
    [SerializeField]
    float minShoothingDistance = 3f;

    public GameObject bossBlade;

    public AudioClip effectSound;
    public GameObject trap;
    /// <summary>
    /// Downward speed used only while airborne. For example, a 0.016 s frame requests 16 units of
    /// fall in one Move call, and the CharacterController stops the move at the first collision.
    /// </summary>
    float gravity = 1000f;
    float playerAP;
    float playerDP;
    float maxHP;
    /// <summary>
    /// Set by a counted hit and cleared by DamageDelay or DamageOff. Only one weapon contact counts
    /// per window: 0.5 s for swords and 0.15 s for punches and kicks.
    /// </summary>
    bool damageOnce;
    GameObject sword;
    GameObject shield;
    BoxCollider swordB;
    GameObject sword2;
    BoxCollider swordB2;
    BoxCollider shieldB;
    bool deathOnce;
    bool gameBegin;
    bool deathOK;
    Vector3 bloodPos;
    bool walkOK;
    bool breakOn;
    bool dodgeOK;
    float attackPoint = 10f;
    /// <summary>
    /// Best distance seen by SearchEnemy; 0 is read as "nothing found yet".
    /// </summary>
    float nearDis;
    float tmpDis;
    Transform aimTarget;
    GameObject objA;
    Vector3 mov;
    float attackPoint2;
    bool gameOver;
    Transform aimTarget2;
    /// <summary>
    /// Secondary target from SearchEnemy. While it is non-null, the SearchEnemy2 restart check in
    /// FixedUpdate does not fire, and choosing the player or the friend sets it back to null.
    /// </summary>
    Transform enemyTarget2;
    /// <summary>
    /// Side-step flags. While either is set, FixedUpdate steers toward rightPos or leftPos and
    /// returns before any targeting or attack logic.
    /// </summary>
    bool rightWalk;
    bool leftWalk;
    Vector3 rightPos;
    Vector3 leftPos;
    /// <summary>
    /// Forward lunge flag. It moves the body 0.06 units per physics step before the dodge block and
    /// another 0.2 in DFoward, 0.26 in total, until Dodge4 or FowardDelay clears it.
    /// </summary>
    private bool foward;
    private CharacterController chara;

    /// <summary>
    /// Copied each Update from the player's PlayerAction.AttackOK. The reactive block, dodge and
    /// combo choices in UpdateAttack need it to be true.
    /// </summary>
    bool attackOK;
    /// <summary>
    /// Side-dodge flags. Each moves the body 0.5 units sideways per physics step with the
    /// CharacterController off, until Dodge2/Dodge3 or the matching delay method clears it.
    /// </summary>
    private bool dodgeLOK;
    private bool dodgeROK;
    private bool shieldState;
    private bool kickOK;
    private GameObject foot;
    private SphereCollider footB;
    bool killOnce;
    private bool awake;
    private bool rageSword;
    int statusP;
    int currentFloor;
    private Vector3 playerPos;
    private GameObject actor;
    private float playerDistance;
    private GameObject enemyObs;
    private GameObject friend;
    private float friendDistance;
    private GameObject player2;
    private Transform friendTransform;
    private bool equipOff;
    private float realDamage;
    private bool fireState;
    private PlayerAction playerA;
    private bool fireDamage;
    private GameObject bodyFire;
    private GameObject master;
    private bool firstDamage1;
    private bool firstDamage2;
    private float deathTime;
    private bool rotationOnce;
    private bool groundOn;
    private float enemyAttackPoint;
    private float enemyDP;
    private bool enemyS;
    // Start is called before the first frame update
    protected virtual void Start()
    {
        // Transform.Find returns null for a missing child, and the .gameObject access then throws.
        // This object therefore needs children named Foot, firePoint and firePoint2, and the scene
        // needs a GameManager object, for Start to finish.
        footS = transform.Find("Foot").gameObject.GetComponent<AudioSource>();
        chara = GetComponent<CharacterController>();
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();

        anim = GetComponent<Animator>();

        navMeshAgent = GetComponent<NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();
        firePoint = transform.Find("firePoint").gameObject;
        firePoint2 = transform.Find("firePoint2").gameObject;
        // The sword path is resolved only when the object carries this exact clone name. Otherwise
        // swordB stays null, and the BoxOn/BoxOff events and the death step guard for that.
        if (gameObject.name == "BossGuard(Clone)")
        {
            sword = transform.Find("000/root/Hips/Spine/Spine1/Neck/LeftShoulder/LeftArm/LeftForeArm/LeftHand/Sword").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;
        }

    }
    private void Update()
    {

        // Airborne: fall at gravity units per second with the agent off. The agent is re-enabled
        // only once the controller reports ground, so steering never runs in mid-air.
        if (!chara.isGrounded)
        {
            mov = Vector3.zero;
            mov.y -= gravity;
            chara.Move(mov * Time.deltaTime);
            navMeshAgent.enabled = false;

        }

        if (chara.isGrounded)
        {
            navMeshAgent.enabled = true;
        }

        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();

        playerAP = GameManager.totalAttackPoint;

        master = GameObject.FindGameObjectWithTag("Player");

        if (master != null)
        {
            playerA = master.GetComponent<PlayerAction>();
        }
        // Before the game starts or after it ends, nothing below runs, so attackOK, realDamage and
        // the kill check keep their last values.
        if (!gameBegin||gameOver)
        {
            return;
        }
        if (gameObject.tag=="Enemy") {
            GameObject playerObj = GameObject.FindGameObjectWithTag("Player");

            if (playerObj != null)
            {
                // A player object named Boar is skipped, so attackOK keeps its previous value
                // while that object holds the Player tag.
                if (playerObj.name != "Boar")
                {
                    PlayerAction p = playerObj.GetComponent<PlayerAction>();

                    attackOK = p.AttackOK();
                }
            }
        }

       
        // The result is floored at 5; for example, attackPoint2 12 and playerDP 15 give -3, which
        // becomes 5. playerDP is read further down, so this line uses the value from the previous
        // Update.
        realDamage = attackPoint2-playerDP;

        if (realDamage <= 0f)
        {
            realDamage = 5f;
        }

        EnemyAI.EnemyHealth enemyHealth = GetComponent<EnemyAI.EnemyHealth>();

        killOnce = enemyHealth.KillOnce();

        playerDP = GameManager.currentDefensePoint;
        // After the kill, the sword colliders are switched off every frame so a swing can no
        // longer land.
        if (killOnce)
        {
            if (swordB != null)
            {
                swordB.enabled = false;
            }

            if (sword2!=null)
            {
                swordB2.enabled = false;
            }

        }

        master = GameObject.FindGameObjectWithTag("Player");

        if (master != null)
        {
            playerA = master.GetComponent<PlayerAction>();
        }


    }
    public void AnimE()
    {

       

    }
    protected virtual void FixedUpdate ()
    {
        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();

        // The game-state checks and the kill check come first. A kill sets the Death trigger on
        // each physics step and skips everything else.
        bool clearE = manager.ClearOK();
       EnemyAI.EnemyHealth enemyHealth = GetComponent<EnemyAI.EnemyHealth>();


        killOnce = enemyHealth.KillOnce();
       
        if (!gameBegin || gameOver||clearE)
        {
            return;
        }
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }



        // A side step sets its destination on every physics step while the flag is set and
        // schedules its end once. RightEnd/LeftEnd clear both animator bools so either one ends
        // the step.
        if (rightWalk)
        {
            navMeshAgent.SetDestination(rightPos);

            anim.SetBool("Right", true);
            if (!IsInvoking("RightEnd")) Invoke("RightEnd", 2.0f);


        }
        if (leftWalk)
        {
            navMeshAgent.SetDestination(leftPos);

            anim.SetBool("Left", true);
            if (!IsInvoking("LeftEnd")) Invoke("LeftEnd", 2.0f);


        }
        // bloodPos is refreshed before the side-step return, so it stays current during a step.
        bloodPos = transform.position + new Vector3(0, 1, 0);

        if (rightWalk||leftWalk)
        {
            return;
        }

        actor = GameObject.FindGameObjectWithTag("Player");

        if (actor != null)
        {
            playerDistance = Vector3.Distance(actor.transform.position, transform.position);
        }
        friend = GameObject.FindGameObjectWithTag("Friend");

        if (friend!=null)
        {
            friendTransform = friend.transform;
        }

        // Because && binds tighter than ||, this holds when the object is tagged Enemy,
        // enemyTarget2 is null, and any of enemyTarget, aimTarget or player is null. The coroutine
        // restarts on each such step, so its 20 s clear only lands once the targets stay set.
        // SearchEnemy2 assigns them before its first yield, so one restart can already make the
        // check false.
        if (enemyTarget == null && gameObject.tag == "Enemy"&& enemyTarget2==null || (aimTarget == null && gameObject.tag == "Enemy" && enemyTarget2 == null || player == null && gameObject.tag == "Enemy" && enemyTarget2 == null))
        {
            StopCoroutine("SearchEnemy2");
            StartCoroutine("SearchEnemy2");
        }

        // When the current pick is tagged Friend and a Friend object is within 20 units, the chase
        // is pointed at that object, and enemyTarget2 is left untouched.
        if (gameObject.tag=="Enemy"&&player!=null&&friend!=null)
        {
            friendDistance = Vector3.Distance(friend.transform.position, transform.position);
            if (player.tag=="Friend"&&friendDistance<20f)
            {
                anim.SetBool("Walk", true);
                aimTarget = friendTransform;
                enemyTarget = aimTarget;
                navMeshAgent.SetDestination(enemyTarget.position);
            }
        }

        // Distance override: within 20 units, the closer of the player and the friend becomes
        // player, aimTarget and enemyTarget, and the SearchEnemy picks are cleared. For example, a
        // player 8 units away and a friend 12 away make the player win; a friend at 15 with the
        // player at 30 makes the friend win.
        if (player != null && navMeshAgent.enabled && gameObject.tag != "Friend" && navMeshAgent.isOnNavMesh)
        {
            if (friend!=null)
            {
                friendDistance = Vector3.Distance(friend.transform.position, transform.position);
                if (friendDistance <20f)
                {
                    anim.SetBool("Walk", true);
                    aimTarget2 = null;
                    enemyTarget2 = null;
                    player = friend;
                    aimTarget = friendTransform;
                    enemyTarget = aimTarget;
                    navMeshAgent.SetDestination(enemyTarget.position);
                }
            }
            // With no Player-tagged object the player counts as out of reach, so only the friend
            // can be chosen.
            playerDistance = actor != null ? Vector3.Distance(actor.transform.position, transform.position) : Mathf.Infinity;
            if (friend==null&&playerDistance < 20f)
            {
                anim.SetBool("Walk", true);
                aimTarget2 = null;
                enemyTarget2 = null;
                player = actor;
                aimTarget = player.transform;
                enemyTarget = aimTarget;
                navMeshAgent.SetDestination(enemyTarget.position);
            }
            if (friend!=null)
            {
                if (playerDistance < friendDistance&&playerDistance<20f)
                {
                    anim.SetBool("Walk", true);
                    aimTarget2 = null;
                    enemyTarget2 = null;
                    player = actor;
                    aimTarget = player.transform;
                    enemyTarget = aimTarget;
                    navMeshAgent.SetDestination(enemyTarget.position);
                }
                if (playerDistance > friendDistance&&friendDistance<20f)
                {
                    anim.SetBool("Walk", true);
                    aimTarget2 = null;
                    enemyTarget2 = null;
                    player = friend;
                    aimTarget = player.transform;
                    enemyTarget = aimTarget;
                    navMeshAgent.SetDestination(enemyTarget.position);
                }
            }
            // At 20 units or more the agent is stopped and the walk bool is dropped. UpdateAttack
            // sets isStopped back to false when it next walks toward a target.
            if (playerDistance > 0.5f && player != null && !navMeshAgent.enabled && playerDistance < 20f )
            {

                aimTarget = player.transform;
                enemyTarget = aimTarget;
                navMeshAgent.enabled = true;
                anim.SetBool("Walk", true);



                navMeshAgent.SetDestination(enemyTarget.position);

            }
            else if(playerDistance >= 20f)
            {
                anim.SetBool("Walk", false);
                navMeshAgent.isStopped = true;
            }

        }



        maxShoothingDistance = 6.5f;
        minShoothingDistance = 0f;
        // A target equal to this object's own transform is dropped, so the guard never chases
        // itself.
        if (enemyTarget == gameObject.transform)
        {
            enemyTarget = null;
        }
        // While attacking or blocking, the agent is stopped so the animation plays in place.
        if (navMeshAgent.enabled)
        {
            if (fireOK||shieldOK)
            {
                navMeshAgent.isStopped = true;
                anim.SetBool("Walk", false);
            }
        }
        UpdateAIStates();


        if (foward)
        {
            transform.position += transform.forward * 0.06f;
        }

        if (killOnce && shieldOK)
        {
            swordB.enabled = false;
            if (sword2 != null)
            {
                swordB2.enabled = false;
            }
        }
      

        // The four move flags are checked in order, and each clears the ones after it, so one move
        // wins per step: dodgeOK, then dodgeLOK, then dodgeROK, then foward. Each turns the
        // CharacterController off, and it stays off until a Dodge method or Chara turns it back
        // on.
        if (dodgeOK)
        {
            dodgeROK = false;
            dodgeLOK = false;
            foward = false;
            chara.enabled = false;
            DBack();


        }

        if (dodgeLOK)
        {
            dodgeROK = false;
            dodgeOK = false;
            foward = false;
            chara.enabled = false;
            DLeft();


        }
        if (dodgeROK)
        {
            dodgeLOK = false;
            dodgeOK = false;
            foward = false;
            chara.enabled = false;
            DRight();


        }

        if (foward)
        {
            dodgeLOK = false;
            dodgeROK = false;
            dodgeOK = false;
            chara.enabled = false;
            DFoward();


        }

        // An attack or block cancels every move flag. The moves above have already been applied
        // for this step.
        if (fireOK)
        {
            dodgeLOK = false;
            dodgeROK = false;
            dodgeOK = false;
            foward = false;
        }
        if (shieldOK) {
            dodgeLOK = false;
            dodgeROK = false;
            dodgeOK = false;
            foward = false;
        }
    }
    GameObject firePoint;
    GameObject firePoint2;
    /// <summary>
    /// Spawns the boss blade at firePoint's position and rotation and destroys the copy 0.7 s
    /// later.
    /// </summary>
    public void Blade()
    {
        Destroy(Instantiate(this.bossBlade, firePoint.transform.position, firePoint.transform.rotation), 0.7f);
    }

    public void Trap()
    {
        // Random.Range(-2, 3) on ints gives -2..2, so the trap lands up to 2 units ahead of or
        // behind firePoint2 along the guard's forward axis, and it is removed after 0.7 s.
        Destroy(Instantiate(this.trap, firePoint2.transform.position + transform.forward*UnityEngine.Random.Range(-2,3), firePoint2.transform.rotation), 0.7f);
    }

    /// <summary>
    /// DBack, DLeft and DRight each shift the transform 0.5 units and DFoward 0.2. FixedUpdate
    /// calls them once per physics step while their flag holds, so the distance covered grows with
    /// how long the flag stays set.
    /// </summary>
    void DBack()
    {

        transform.position -= 0.5f *transform.forward;
    }
    void DLeft()
    {
        transform.position -= 0.5f * transform.right;
    }

    void DRight()
    {

        transform.position += 0.5f * transform.right;
    }
    void DFoward()
    {

        transform.position += 0.2f * transform.forward;
    }
    /// <summary>
    /// Turns the controller back on after a move disabled it, without touching any flag.
    /// </summary>
    void Chara()
    {
        chara.enabled = true;
    }

    public void Slash1()
    {
    }
  
    public void StaminaMinus()
    {
       

         
    }
    /// <summary>
    /// Clears only rightWalk. leftWalk is ended by its own LeftEnd timer.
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
    /// Attack() returns this same flag.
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

    public void FootP()
    {
        footS.PlayOneShot(footSound);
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
    /// The shield and sword collider toggles all check for null, so they do nothing on a guard
    /// without that collider.
    /// </summary>
    public void SBoxOff()
    {
        if (shieldB != null)
        {
            shieldB.enabled = false;
        }
    }

    public void SBoxOn()
    {

        if (shieldB != null)
        {
            shieldB.enabled = true;
        }
    }
    public void BoxOff()
    {

        if (swordB != null)
        {
            swordB.enabled = false;
        }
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
    /// <summary>
    /// Scheduled 0.6 s after each block choice, which gives every block a fixed length unless
    /// ShieldE ends it sooner.
    /// </summary>
    void ShieldDelay()
    {
        shieldOK = false;

    }

    private void KickDelay()
    {
        kickOK = false;
    }
    public void FootBOff()
    {
        footB.enabled = false;
    }
    public void FootBOn()
    {
        footB.enabled = true;
    }

    /// <summary>
    /// A roll of 0 out of 30 skips the search. Otherwise the nearest Dummy3-tagged object becomes
    /// aimTarget2 and enemyTarget2, is held for 10 s, and is then cleared along with enemyS. With
    /// no such objects the coroutine ends at once.
    /// </summary>
    IEnumerator SearchEnemy()
    {
        int i = Random.Range(0, 30);
        if (i!=0)
        {

            GameObject[] searchTags = GameObject.FindGameObjectsWithTag("Dummy3");

            if (searchTags.Length>0)
            {
               
                foreach (GameObject searchTag in searchTags)
                {


                    if (searchTag != null)
                    {
                        tmpDis = Vector3.Distance
                        (searchTag.transform.position, this.transform.position);
                    }

                    // For example, with nearDis 0 and objects 6 and 4 units away, the first sets
                    // nearDis to 6, and the second (4 < 6) replaces it, so the 4-unit object is
                    // kept.
                    if (nearDis == 0 || nearDis > tmpDis)
                    {
                        nearDis = tmpDis;
                        aimTarget2 = searchTag.transform;
                        enemyTarget2 = aimTarget2;
                    }
                }
                yield return new WaitForSeconds(10f);
                aimTarget2 = null;
                enemyTarget2 = null;
                enemyS = false;
            }
           

        }
    }

    /// <summary>
    /// A 1 in 10 chance picks the player and otherwise the friend, and the choice is held for 20 s
    /// before all three target fields are cleared. With no Player-tagged object the roll of 0
    /// keeps the last aim.
    /// </summary>
    IEnumerator SearchEnemy2()
    {
        int i = Random.Range(0, 10);
        if (i == 0)
        {

            player = actor;
            if (actor != null)
            {
                aimTarget = player.transform;
            }

        }
        // With no Friend-tagged object, player becomes null here, so the restart check in
        // FixedUpdate fires again on the next step.
        if (i!=0)
        {

            player = friend;
            if (friend!=null)
            {
                aimTarget = player.transform;
            }

        }

        enemyTarget = aimTarget;
        yield return new WaitForSeconds(20f);
        player = null;
        aimTarget = null;
        enemyTarget = null;
    }
    /// <summary>
    /// With a target and backMove false, hands off to UpdateFollow. With no target it only sets
    /// runSpeed, so the next chase starts at that speed.
    /// </summary>
    protected virtual void UpdateAIStates()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (enemyTarget != null && backMove==false)
        {
            UpdateFollow();
            return;
        }
        else if (enemyTarget == null)
        {
            
                navMeshAgent.speed = runSpeed;
           
           
        } 
        }
    
    protected virtual void UpdateFollow()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (enemyTarget == null || backMove)
        {

            return;
        }

        if (!navMeshAgent.enabled)
        {
            return;
        }
        if (deathOK)
        {
            return;
        }


        // Turns toward the target by a fraction of the remaining angle each step, then picks the
        // agent speed by distance band.
        Quaternion destination;
        destination = Quaternion.LookRotation(enemyTarget.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, destination, Time.deltaTime * rotateSpeed);
        distance = Vector3.Distance(transform.position, enemyTarget.position);
        navMeshAgent.stoppingDistance = stoppingFollowDistance;

        // Speed bands: up to 5 units walkSpeed, up to 7 runSpeed, up to 11 sprintSpeed. For
        // example, a distance of 6 gives runSpeed; beyond 11 the previous speed is kept.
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
        UpdateAttack();

    }
    protected virtual void UpdateAttack()
    {

        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (enemyTarget == null || !navMeshAgent.enabled || leftWalk || rightWalk || !navMeshAgent.isOnNavMesh)
        {
            return;
        }
        distance = Vector3.Distance(transform.position, enemyTarget
            .position);

        // Random.Range(0, 0) returns 0, so s is 0 and the walk branch below is the one taken.
        int s = UnityEngine.Random.Range(0, 0);
        if (s == 0)
        {
            // Walks toward the target between 0.5 and 25 units away while no action flag is set,
            // and stands still inside 0.5.
            if ((distance < 25) && (distance > 0.5f)&&!fireOK&&!shieldOK&&!dodgeOK&&!dodgeLOK&&!dodgeROK&&!foward)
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
        else
        {
            if (navMeshAgent.enabled) { 
           
            navMeshAgent.isStopped = true;
          
                anim.SetBool("Walk", false);
            
                walkOK = false;
                }
        }
       
        // Range(0, 5) yields 0..4, which is always below 5. This gate therefore depends only on
        // the distance being above 0 and below maxShoothingDistance, which is 6.5.
        if ((UnityEngine.Random.Range(0, 5) < 5) && distance < maxShoothingDistance && distance > 0)
        {
            // i in 0..99 maps to actions: 0–39 attack; 40–44 block (Enemy tag only); 45–54
            // backward dodge within 2 units; 60–64 right step; 65–69 left step; 75–99 a reactive
            // roll. The values 55–59 and 70–74 pick nothing here.
            int i = UnityEngine.Random.Range(0, 100);
            anim.SetBool("Walk", true);


            if (i < 40&&!fireOK&&!dodgeOK&&!dodgeLOK&&!dodgeROK&&!foward&&!shieldOK)
            {
               
                
                // ff in 1..14 chooses the attack: 1–5 (5 in 14) fires Fire with the agent stopped;
                // 6–10 fires Combo and 11–14 fires Combo2, both leaving the agent as it is.
                int ff= UnityEngine.Random.Range(1, 15);
                if (ff<6) {


                    navMeshAgent.isStopped = true;
                        anim.SetTrigger("Fire");

                    fireOK = true;
                }
                else if (ff >= 6 && ff <= 10)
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
            if (gameObject.tag == "Enemy")
            {
                if (i >= 40 && i < 45 && !shieldOK && !dodgeOK && !fireOK&&!dodgeLOK && !dodgeROK && !foward)
                {
                  

                    navMeshAgent.isStopped = true;

                    //ani
                    anim.SetTrigger("Shield");

                   

                    shieldOK = true;
                    Invoke("ShieldDelay", 0.6f);

                }
            }
           
            if (i >= 45 && i < 55 && !dodgeOK && distance < 2f&&!fireOK&&!shieldOK&&!fireOK&&!dodgeLOK&&!dodgeROK && !foward)
            {
                dodgeOK = true;
                footS.pitch = 2f;
                footS.PlayOneShot(effectSound);
                footS.pitch = 1f;
                //ani
                anim.SetTrigger("Dodge");
                // Dodge1 runs 0.6 s later, turns the controller back on and ends the backward
                // dodge.
                Invoke("Dodge1", 0.6f);
            }
            if (i >= 60 &&i < 65 && !rightWalk &&!leftWalk &&!fireOK&&!shieldOK&&!dodgeLOK&&!dodgeOK && !dodgeROK && !foward)
            {
                // Example: at the origin facing +z, with Range(2, 4) giving 3, rightPos is (3, 0,
                // 5), which is 3 units right and 5 ahead.
                rightPos = transform.position + transform.right * Random.Range(2, 4) + transform.forward * 5;
                anim.SetBool("Walk", false);


                walkOK = false;

                rightWalk = true;





            }
            if (i >= 65 && i<70 && !leftWalk && !rightWalk && !fireOK && !shieldOK &&!dodgeLOK && !dodgeOK && !dodgeROK && !foward)
            {
                leftPos = transform.position - transform.right * Random.Range(2, 4) + transform.forward * 5;
                anim.SetBool("Walk", false);


                walkOK = false;

                leftWalk = true;
            }
            // n in 0..7: 0 block, 1 back dodge, 2 left dodge, 3 right dodge, 4 Combo, 5 Combo2,
            // each only while the player is attacking. The values 6–7 stop the guard regardless of
            // attackOK.
            if (i >= 75)
            {
                int n=Random.Range(0, 8);
                if (attackOK&&n == 0 &&!shieldOK&&!fireOK&&!dodgeLOK&&!dodgeROK&&!dodgeOK && !foward)
                {

                    navMeshAgent.isStopped = true;

                    //ani
                    anim.SetTrigger("Shield");

                    shieldOK = true;

                    Invoke("ShieldDelay", 0.6f);

                }
                // This dodge path schedules no Dodge1, so dodgeOK stays set until Dodge1 or
                // DodgeDelay is called.
                if (attackOK && n == 1 &&!dodgeOK&&!shieldOK&&!fireOK &&!dodgeLOK && !dodgeROK && !foward )
                {
                    dodgeOK = true;
                    footS.pitch = 2f;
                    footS.PlayOneShot(effectSound);
                    footS.pitch = 1f;
                    anim.SetTrigger("Dodge");


                }
                if (attackOK && n == 2&&!dodgeLOK&&!shieldOK&&!fireOK && !dodgeROK && !dodgeOK && !foward )
                {
                    dodgeLOK = true;
                    footS.pitch = 2f;
                    footS.PlayOneShot(effectSound);
                    footS.pitch = 1f;
                    anim.SetTrigger("DodgeL");
                }
                if (attackOK && n == 3 &&!dodgeROK&&!shieldOK&&!fireOK&&!dodgeLOK&& !dodgeOK && !foward )
                {
                    dodgeROK = true;
                    footS.pitch = 2f;
                    footS.PlayOneShot(effectSound);
                    footS.pitch = 1f;
                    anim.SetTrigger("DodgeR");
                }

                if (attackOK && n == 4 && !fireOK &&!dodgeLOK&&!dodgeROK&&!foward&&!shieldOK&&!dodgeOK)
                {
                  


                


                    anim.SetTrigger("Combo");

                    fireOK = true;
                }
                if (attackOK && n == 5 && !fireOK&&!dodgeLOK&&!dodgeROK && !foward && !shieldOK && !dodgeOK)
                {
                 
                    anim.SetTrigger("Combo2");
                    fireOK = true;
                }
                if (n >= 6)
                {
                    navMeshAgent.isStopped = true;
                    walkOK = false;

                    anim.SetBool("Walk", false);
                }
                
        }
          
            // Faces the target on each step. If no attack, block or back dodge is active, the
            // destination becomes a point 2 units behind at runSpeed, which replaces the approach
            // destination set earlier in this call.
            Quaternion destination;
            destination = Quaternion.LookRotation(enemyTarget.position - transform.position);

            transform.rotation = Quaternion.Slerp(transform.rotation, destination,
                  Time.deltaTime * rotateSpeed);
            if (!shieldOK&&!fireOK&&!dodgeOK)
            {
                Vector3 backset = transform.position - transform.forward * 2;
                anim.SetBool("Walk", true);

                navMeshAgent.SetDestination(backset);


                navMeshAgent.speed = runSpeed;
            }
           
        }
        // p in 0..149, so below 20 is 20 in 150, about 13 percent. The lunge also needs 4.5 <
        // distance < 10 and no other action active.
        int p= UnityEngine.Random.Range(0, 150);
        if (p<20&&!foward && !fireOK && !shieldOK && distance > 4.5f&& distance <10f&&!dodgeLOK&&!dodgeROK&&!dodgeOK)
        {
            foward = true;

            footS.pitch = 2f;
            footS.PlayOneShot(effectSound);
            footS.pitch = 1f;
            anim.SetTrigger("Foward");
        }
        else
        {
          

               // A second roll runs in the same step whenever no lunge starts, and any flag set by
               // the first roll blocks most of its outcomes. Its bands differ: right step on
               // 55–59, nothing on 60–64, and the reactive roll from 70.
               if (distance <= 6.5f)
              {
                int ii = UnityEngine.Random.Range(0, 100);

                anim.SetBool("Walk", true);
                if (ii < 40 && !fireOK && !dodgeOK && !dodgeLOK && !dodgeROK && !foward && !shieldOK)
                {
                    int ff = UnityEngine.Random.Range(1, 15);
                    if (ff < 6)
                    {


                        navMeshAgent.isStopped = true;
                        anim.SetTrigger("Fire");

                        fireOK = true;
                    }
                    else if (ff >= 6 && ff <= 10)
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
                if (gameObject.tag == "Enemy")
                    {
                        if (ii >= 40 && ii < 45 && !shieldOK && !dodgeOK && !fireOK && !dodgeLOK && !dodgeROK && !foward)
                        {


                            navMeshAgent.isStopped = true;

                            //ani
                            anim.SetTrigger("Shield");



                            shieldOK = true;
                            Invoke("ShieldDelay", 0.6f);

                        }
                    }

                if (ii >= 45 && ii < 55 && !dodgeOK && distance < 2f && !fireOK && !shieldOK && !fireOK && !dodgeLOK && !dodgeROK && !foward)
                {
                    dodgeOK = true;
                    footS.pitch = 2f;
                    footS.PlayOneShot(effectSound);
                    footS.pitch = 1f;
                    //ani
                    anim.SetTrigger("Dodge");
                        Invoke("Dodge1", 0.6f);
                }
                if (ii >= 55 && ii < 60 && !rightWalk && !leftWalk && !fireOK && !shieldOK && !dodgeLOK &&!dodgeROK && !dodgeOK && !foward)
                {
                    walkOK = false;
                    rightPos = transform.position + transform.right * Random.Range(2, 4) + transform.forward * 5;
                    anim.SetBool("Walk", false);
                 


                    rightWalk = true;





                }
                if (ii >= 65 && ii<70 && !leftWalk && !rightWalk && !fireOK && !shieldOK && !dodgeLOK && !dodgeROK && !dodgeOK && !foward)
                {
                    walkOK = false;
                    leftPos = transform.position - transform.right * Random.Range(2, 4) + transform.forward * 5;
                    anim.SetBool("Walk", false);
                  

                    leftWalk = true;
                }
                if (ii >= 70)
                {
                    int n = Random.Range(0, 8);
                    if (attackOK && n == 0 && !shieldOK && !fireOK && !dodgeLOK && !dodgeROK && !dodgeOK && !foward)
                    {

                        navMeshAgent.isStopped = true;

                        //ani
                        anim.SetTrigger("Shield");

                        shieldOK = true;

                        Invoke("ShieldDelay", 0.6f);

                    }
                    if (attackOK && n == 1&&!shieldOK && !fireOK && !dodgeLOK && !dodgeROK && !dodgeOK && !foward)
                    {
                        dodgeOK = true;
                        footS.pitch = 2f;
                        footS.PlayOneShot(effectSound);
                        footS.pitch = 1f;
                        anim.SetTrigger("Dodge");


                    }
                    if (attackOK && n == 2&&!shieldOK && !fireOK && !dodgeLOK && !dodgeROK && !dodgeOK && !foward)
                    {
                        dodgeLOK = true;
                        footS.pitch = 2f;
                        footS.PlayOneShot(effectSound);
                        footS.pitch = 1f;
                        anim.SetTrigger("DodgeL");
                    }
                    if (attackOK && n == 3 &&!shieldOK && !fireOK && !dodgeLOK && !dodgeROK && !dodgeOK && !foward)
                    {
                        dodgeROK = true;
                        footS.pitch = 2f;
                        footS.PlayOneShot(effectSound);
                        footS.pitch = 1f;
                        anim.SetTrigger("DodgeR");
                    }

                    if (attackOK && n == 4 && !fireOK && !dodgeLOK && !dodgeROK && !foward && !shieldOK && !dodgeOK)
                    {









                        anim.SetTrigger("Combo");

                        fireOK = true;
                    }
                    if (attackOK && n == 5 && !fireOK && !dodgeLOK && !dodgeROK && !foward && !shieldOK && !dodgeOK)
                    {

                        anim.SetTrigger("Combo2");
                        fireOK = true;
                    }
                    if (n >= 6)
                    {
                        navMeshAgent.isStopped = true;
                        walkOK = false;

                        anim.SetBool("Walk", false);
                    }

                }



            }  
                


        }
            


        }



    public void Dodge1()
    {
        chara.enabled = true;
        dodgeOK = false;
    }
    /// <summary>
    /// Dodge2, Dodge3 and Dodge4 end the left dodge, right dodge and lunge the same way, restoring
    /// the controller.
    /// </summary>
    public void Dodge2()
    {
        chara.enabled = true;
        dodgeLOK = false;
    }
    public void Dodge3()
    {
        chara.enabled = true;
        dodgeROK = false;
    }
    public void Dodge4()
    {
        chara.enabled = true;
        foward = false;
    }

    /// <summary>
    /// Ends a block early and drops the shield collider, when the guard has one (as in
    /// SBoxOn/SBoxOff).
    /// </summary>
    public void ShieldE()
    {
        shieldOK = false;
       
        if (gameObject.tag == "Enemy" && shieldB != null)
        {
            shieldB.enabled = false;
        }
    }

    /// <summary>
    /// The delay methods clear their flag but leave the CharacterController as it is.
    /// </summary>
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
    /// <summary>
    /// The only method in this class that clears fireOK. Until it runs, most new actions stay
    /// blocked.
    /// </summary>
    public void AttackDelay()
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
    /// Only objects tagged Enemy react. After the kill, every contact just re-fires the Death
    /// trigger.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {

        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (gameObject.tag == "Enemy") { 



                   
                       
                        // Blocked sword hit: the blade effect lasts 0.8 s and TakeDamage2 receives
                        // half of playerAP minus enemyDP; for example, 40 and 10 give 15. The
                        // hitting object's root becomes player, so the guard turns on whoever
                        // struck it.
                        if (other.gameObject.tag == "SwordP" && !damageOnce && shieldOK)
                        {
                          
                            damageOnce = true;
                        player = other.gameObject.transform.root.gameObject;
                        Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation), 0.8f);

                      
                          gameObject.GetComponent<EnemyAI.EnemyHealth>().
                        TakeDamage2(transform.position, transform.position, (playerAP-enemyDP) /2, other, null);
                       
                            anim.SetTrigger("SDamage");
                            audioSource.PlayOneShot(blockSound);
                            Invoke("DamageDelay", 0.5f);

                        }
                        
                        
                        // Unblocked sword hit: the full playerAP minus enemyDP goes to TakeDamage;
                        // for example, 40 and 10 give 30.
                        if (other.gameObject.tag == "SwordP" && !damageOnce && !shieldOK)
                        {
                            damageOnce = true;
                        player = other.gameObject.transform.root.gameObject;
                        anim.SetTrigger("Damage");
                           gameObject.GetComponent<EnemyAI.EnemyHealth>().
                        TakeDamage(transform.position, transform.position, (playerAP - enemyDP), other, null);

                            Invoke("DamageDelay", 0.5f);



                        }


              
                        // Punches register only while blocking: they trigger the block reaction
                        // and sound and call no damage method.
                        if (other.gameObject.CompareTag("Punch") && !damageOnce && shieldOK)
                        {
                            damageOnce = true;
                            anim.SetTrigger("SDamage");
                            audioSource.PlayOneShot(blockSound);
                            Invoke("DamageDelay", 0.15f);
                        }

                        if (other.gameObject.CompareTag("Punch2") && !damageOnce && shieldOK)
                        {
                            damageOnce = true;
                            anim.SetTrigger("SDamage");
                            audioSource.PlayOneShot(blockSound);
                            Invoke("DamageDelay", 0.15f);
                        }

                        if (other.gameObject.CompareTag("Punch3") && !damageOnce && shieldOK)
                        {
                            damageOnce = true;
                            anim.SetTrigger("SDamage");
                            audioSource.PlayOneShot(blockSound);
                            Invoke("DamageDelay", 0.15f);
                        }

                        // A kick counts only when not blocking. It passes playerAP without
                        // subtracting enemyDP, and it gives the kick's own position where the
                        // sword paths give the guard's.
                        if (other.gameObject.CompareTag("Kick") && !damageOnce && !shieldOK)
                        {
                            damageOnce = true;
                            anim.SetTrigger("Damage");
                            gameObject.GetComponent<EnemyAI.EnemyHealth>().
                 TakeDamage4(other.transform.position, other.transform.position, playerAP, other, null);
                            Invoke("DamageDelay", 0.15f);
                        }
        
              
          






        }
        
    }
    public void BBoxOn()
    {
       
      
    }

    public void AttackDelay2()
    {
    }
    public void DodgeDelay1()
    {
    }
    public void BBoxOff()
    {

    }

    public void AttackNumberPlus()
    {
      
    }

    public void DodgeNumberPlus()
    {
       
    }
 

    /// <summary>
    /// Clears the hit window at once. DamageDelay instead keeps damageOnce set after the kill, so
    /// no further hit is counted.
    /// </summary>
    public void DamageOff()
    {
        damageOnce = false;
    }

    /// <summary>
    /// BreakOff and BreakDelay both only clear breakOn.
    /// </summary>
    public void BreakOff()
    {
       breakOn = false;
    }

    void BreakDelay()
    {
        
        breakOn = false;
    }

    /// <summary>
    /// Scheduled by each counted hit to reopen the hit window after 0.5 s or 0.15 s.
    /// </summary>
    void DamageDelay()
    {


        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        damageOnce = false;
    }

    /// <summary>
    /// Returns the shield collider, which is null when none is set.
    /// </summary>
    public BoxCollider ShieldB()
    {
        return shieldB;
    }
}
