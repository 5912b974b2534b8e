/*
 * Drives a boss enemy with a NavMeshAgent, a CharacterController and an Animator. Each physics
 * step, FixedUpdate chases the player when within 15 units, wanders to a random spawn point when
 * farther away, and calls UpdateAttack. UpdateAttack rolls random numbers to fire animator
 * triggers for attacks, shielding, dodges or sidesteps. These actions are tracked by boolean flags
 * (fireOK, shieldOK, dodgeOK, dodgeLOK, dodgeROK, foward, rightWalk, leftWalk) that block each
 * other and are cleared by Invoke timers or by public methods such as FireDelay and ShieldE.
 * Update switches between agent and controller movement, applies gravity and reads shared state
 * from GameManager. The trigger, particle and EnemyHit2 handlers pass damage to EnemyHealth, and
 * the damageOnce lockout lets only one hit count per short window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EnemyAI;
using UnityEngine.AI;

public class BossKnight : MonoBehaviour
{
    NavMeshAgent navMeshAgent;
    AudioSource audioSource;
    Animator anim;
    /// <summary>
    /// Transform the boss turns toward and attacks in UpdateAttack; it is set from aimTarget, and
    /// FixedUpdate clears it if it ever points at the boss itself.
    /// </summary>
    Transform enemyTarget;

    [SerializeField]
    float walkSpeed = 1f;

    [SerializeField]
    float walkStepLength = 1.5f;

    [SerializeField]
    float runSpeed = 3f;

    [SerializeField]
    float runStepLength = 1.2f;

    [SerializeField]
    float sprintSpeed = 5f;

    [SerializeField]
    float sprintStepLength = 1f;

    [SerializeField]
    float stepInterval = 5f;
    [SerializeField]
    float rotateSpeed = 5f;


    [SerializeField]
    bool canCrouch = true;

    [SerializeField]
    float crouchSpeed = 1.5f;

    [SerializeField]
    float crouchStepLength = 2f;

    [SerializeField]
    float changePositionDelay = 3f;

    /// <summary>
    /// Stopping distance that UpdateFollow gives the agent before it picks a speed tier.
    /// </summary>
    [SerializeField]
    float stoppingFollowDistance = 3f;

    /// <summary>
    /// Speed tiers used by UpdateFollow: up to 5 units gives walkSpeed, up to 7 gives runSpeed, and
    /// up to 11 gives sprintSpeed. Beyond 11 the speed the agent already had is kept.
    /// </summary>
    [SerializeField]
    float followWalkDistance = 5f;

    [SerializeField]
    float followRunDistance = 7f;

    [SerializeField]
    float followSprintDistance = 11f;

    /// <summary>
    /// FixedUpdate overwrites this with 7 on every step, so once the first step has run the
    /// Inspector value no longer matters; UpdateAttack's ranged branch needs distance in (1,
    /// maxShoothingDistance).
    /// </summary>
    [SerializeField]
    float maxShoothingDistance = 10f;

    [SerializeField]
    float minShoothingDistance = 3f;

    private GameObject player;
    /// <summary>
    /// True while Fire, Combo or Combo2 is playing. It blocks new attacks, shields and dodge
    /// movement, and only FireDelay or AttackDelay clear it.
    /// </summary>
    bool fireOK;

    float distance;

    Transform currentTarget;

    /// <summary>
    /// True while the shield is raised. Incoming hits are then halved or reduced to a block
    /// reaction, and ShieldE or ShieldDelay clear it.
    /// </summary>
    bool shieldOK;
    bool backMove;

    /// <summary>
    /// Subtracted from mov.y on every airborne frame before Move scales by deltaTime. At 60 fps the
    /// first frame gives mov.y = -1000, which is about -16.7 units of drop, so the boss snaps to
    /// the ground almost at once.
    /// </summary>
    float gravity = 1000f;
    GameObject gameManager;
    GameManager manager;
    GameObject body;
    GameObject body2;
    AudioSource footS;

    float attackPoint = 10f;
    public AudioClip walkSound;
    public AudioClip swordSwingSound;
    public AudioClip blockSound;
    public AudioClip kickSound;
    public GameObject smokeEffect;
    public AudioClip footSound;
    public GameObject bladeEffect;
    public AudioClip dodgeSound;
    public GameObject bossBlade;
    public Material bossM1;
    public Material bossM2;
    public Material bossM1B;
    public AudioClip effectSound;
    public GameObject dodgeBody;
    float playerAP;
    float playerDP;
    float maxHP;
    /// <summary>
    /// Hit lockout: the first hit that registers sets it, and DamageDelay or DamageOff clear it.
    /// Until then every handler ignores further hits.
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
    /// <summary>
    /// Point one unit above the boss's origin, recomputed each physics step; EnemyHit2 passes it to
    /// EnemyHealth as the hit position.
    /// </summary>
    Vector3 bloodPos;
    bool walkOK;
    bool breakOn;
    /// <summary>
    /// Back-dodge flag. While this, dodgeLOK, dodgeROK or foward is set and the boss is neither
    /// attacking nor shielding, FixedUpdate pushes the boss a fixed distance each step with the
    /// controller off. Chara then clears all four flags 0.4 seconds later.
    /// </summary>
    bool dodgeOK;
    float nearDis;
    float tmpDis;
    Transform aimTarget;
    GameObject objA;
    /// <summary>
    /// Accumulated fall velocity; only its y part is changed, and it is reset to zero whenever the
    /// controller reports grounded.
    /// </summary>
    Vector3 mov;
    float attackPoint2;
    bool gameOver;
    Transform aimTarget2;
    Transform enemyTarget2;
    /// <summary>
    /// Sidestep flags that UpdateAttack sets together with rightPos or leftPos. FixedUpdate steers
    /// toward that point and skips all targeting while they are set, and RightEnd or LeftEnd clear
    /// them after 2 seconds.
    /// </summary>
    bool rightWalk;
    bool leftWalk;
    Vector3 rightPos;
    Vector3 leftPos;
    bool foward;
    CharacterController chara;
    /// <summary>
    /// Copied each frame from the player's PlayerAction.AttackOK; the reactive block of
    /// UpdateAttack (roll of 170 or more) acts only while it is true.
    /// </summary>
    bool attackOK;
    bool dodgeLOK;
    bool dodgeROK;
    bool shieldState;
    bool kickOK;
    GameObject foot;
    SphereCollider footB;
    /// <summary>
    /// Mirrors EnemyHealth.KillOnce. Once true, every entry point re-fires the Death trigger and
    /// returns early.
    /// </summary>
    bool killOnce;
    bool awake;
    bool rageSword;
    int statusP;
    int currentFloor;
    Vector3 playerPos;
    GameObject actor;
    float playerDistance;
    GameObject enemyObs;
    GameObject friend;
    float friendDistance;
    GameObject player2;
    Transform friendTransform;
    bool equipOff;
    float realDamage;
    bool fireState;
    PlayerAction playerA;
    bool fireDamage;
    GameObject bodyFire;
    GameObject master;
    bool firstDamage1;
    bool firstDamage2;
    float deathTime;
    bool rotationOnce;
    bool groundOn;
    float enemyAttackPoint;
    float enemyDP;
    /// <summary>
    /// Set the first time the player is 15 or more units away and SearchEnemy picks a spawn point.
    /// Nothing in this class clears it, so that wander happens at most once per instance.
    /// </summary>
    bool enemyS;
    GameObject firePoint;
    SkinnedMeshRenderer skin1;
    SkinnedMeshRenderer skin2;
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so this is enemy4Limit up to 4; for
    /// example, a limit of 2 gives 2, 3 or 4.
    /// </summary>
    int enemyLevel;
    /// <summary>
    /// Roll from UpdateAttack's ranged branch. The close-range branch declares its own local rna,
    /// so the trailing check for 170 or more reads this field's value.
    /// </summary>
    int rna;
    /// <summary>
    /// Offset to the player, its squared length and that length's square root. enemyPos is
    /// therefore the plain distance used for the range tiers in FixedUpdate.
    /// </summary>
    Vector3 dia;
    float diz;
    float enemyPos;

    protected virtual void Start()
    {
        // Components and the GameManager object are looked up by type and by name here, so a scene
        // without an object named GameManager fails on the next line.
        chara = GetComponent<CharacterController>();
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        anim = GetComponent<Animator>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();
        // Foot audio, firePoint and the sword collider are wired up only for a spawned copy with
        // this exact name. BoxOn, BoxOff, FootP, SwordP and the death handling in Update depend on
        // this branch having run.
        if (gameObject.name == "BossKnight(Clone)")
        {
            dodgeBody.SetActive(false);
            footS = transform.Find("Foot").gameObject.GetComponent<AudioSource>();
            firePoint = transform.Find("firePoint").gameObject;
            enemyLevel = UnityEngine.Random.Range(GameManager.enemy4Limit,5);
            sword = transform.Find("Armature/pelvis/hip/spine/spine1/CHEST/chestR/shoulderr/armupperr/armlowerr/wristr/handr.002/bastard sword.002").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            // The sword starts harmless; BoxOn enables its collider for the damaging part of a
            // swing and BoxOff disables it again.
            swordB.enabled = false;
        }
    }

    void OnEnable()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        // Disabling and then re-enabling the agent makes it attach to the NavMesh again at the
        // object's current position each time the object is enabled.
        navMeshAgent.enabled = false;
        navMeshAgent.enabled = true;
    }


    // Update is called once per frame
    void Update()
    {
        if (navMeshAgent.enabled)
        {
            // While the agent is steering and no sidestep or dodge is running, the controller is
            // switched off so that the agent alone positions the transform.
            if (!rightWalk && !leftWalk && !dodgeLOK && !dodgeOK && !dodgeROK)
            {
                chara.enabled = false;

            }
        }
        else
        {
            // With the agent off, the controller takes over and pulls the boss down until it is
            // grounded.
            chara.enabled = true;
            if (!chara.isGrounded)
            {
                mov.y -= gravity;
                chara.Move(mov * Time.deltaTime);
            }
        }
        // While the agent steers with the controller on (a sidestep) gravity pulls here; off the
        // agent the branch above does. Landing clears the fall speed.
        if (navMeshAgent.enabled && chara.enabled && !chara.isGrounded)
        {
            mov.y -= gravity;
            chara.Move(mov * Time.deltaTime);
        }
        if (chara.isGrounded)
        {
            mov.y = 0;
        }
        // The dodge body is hidden whenever an attack or the shield is active, even if a dodge
        // timer has not fired yet.
        if (fireOK || shieldOK)
        {
            dodgeBody.SetActive(false);
        }
        // Game flags and stats are read before the early return so they stay current while the
        // game is paused or over.
        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();
        playerAP = GameManager.totalAttackPoint;

        // The boss always uses entry 0 of the enemy-4 attack and defense tables from GameManager.
        enemyAttackPoint = GameManager.enemyAttackPoint4[0];
        enemyDP = GameManager.enemyDefensePoint4[0];
        master = GameObject.FindGameObjectWithTag("Player");
        if (master != null)
        {
            playerA = master.GetComponent<PlayerAction>();
        }
        if (!gameBegin || gameOver )
        {
            return;
        }

        // attackOK is only refreshed for objects tagged Enemy, and not when the player object is
        // named Boar.
        if (gameObject.tag == "Enemy")
        {
            GameObject objP = GameObject.FindGameObjectWithTag("Player");
            if(objP != null )
            {
                if(objP.name != "Boar")
                {
                    PlayerAction PA = objP.GetComponent<PlayerAction>();
                    attackOK = PA.AttackOK();
                }
            }
        }
        // Damage floor of 5. For example, attackPoint2 8 against playerDP 10 gives -2, which
        // becomes 5. playerDP is refreshed only further down, so this uses the previous frame's
        // value.
        realDamage = attackPoint2 - playerDP;
        if (realDamage <= 0)
        {
            realDamage = 5;
        }

        EnemyHealth enehp = GetComponent<EnemyHealth>();
        killOnce = enehp.KillOnce();
        playerDP = GameManager.currentDefensePoint;
        // A dead boss keeps both sword colliders off every frame, so any swing still in progress
        // cannot hurt anyone.
        if (killOnce)
        {
            swordB.enabled = false;
            if (sword2 != null)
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

    protected virtual void FixedUpdate()
    {
        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();
        bool clearOnce = manager.ClearOK();
        EnemyHealth enehp = GetComponent<EnemyHealth>();
        killOnce = enehp.KillOnce();
        // The order matters: paused, over or cleared stops everything, then a dead boss only
        // re-fires Death.
        if (!gameBegin || gameOver || clearOnce)
        {
            return;
        }
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        // On the NavMesh the sidestep is driven by the agent; off it the boss is slid directly.
        // The IsInvoking guard keeps a single 2-second RightEnd timer, even though this runs every
        // step.
        if (rightWalk)
        {
            if (navMeshAgent.isOnNavMesh)
            {
                navMeshAgent.SetDestination(rightPos);
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, rightPos, walkSpeed * Time.deltaTime);
            }

            anim.SetBool("Right", true);
            if (!IsInvoking("RightEnd")) Invoke("RightEnd", 2f);
        }
        if (leftWalk)
        {
            if (navMeshAgent.isOnNavMesh)
            {
                navMeshAgent.SetDestination(leftPos);
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, leftPos, walkSpeed * Time.deltaTime);
            }

            anim.SetBool("Left", true);
            if (!IsInvoking("LeftEnd")) Invoke("LeftEnd", 2f);
        }

        // bloodPos is updated before the sidestep return, so EnemyHit2 gets a current position
        // even mid-sidestep.
        bloodPos = transform.position + new Vector3(0f, 1f, 0f);
        // A sidestep runs to the end of its timer without retargeting or attacking.
        if (rightWalk || leftWalk)
        {
            return;
        }
        actor = GameObject.FindGameObjectWithTag("Player");
        if (actor != null)
        {
            playerDistance = Vector3.Distance(actor.transform.position, transform.position);
        }
        friend = GameObject.FindGameObjectWithTag("Friend");
        if (friend != null)
        {
            friendTransform = friend.transform;
        }

        // Any missing target field restarts the one SearchEnemy2 coroutine; it clears the targets
        // again 20 seconds after its pick.
        if (((enemyTarget == null && gameObject.tag == "Enemy") || (aimTarget == null && gameObject.tag == "Enemy") || (player == null && gameObject.tag=="Enemy")))
        {
            StopCoroutine("SearchEnemy2");
            StartCoroutine("SearchEnemy2");
        }


        // Chasing and attacking need a chosen player target, and they are skipped for objects
        // tagged Friend.
        if (player != null && gameObject.tag != "Friend")
        {
            if (enemyTarget != null)
            {
                var temprotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, temprotation, Time.deltaTime * rotateSpeed);
            }
            if(actor != null)
            {
                // The roll is in [0,100): below 10 dodges back, 10 to 39 dodges left, 40 to 69
                // dodges right, and 70 or more does nothing, and each case needs the player within
                // 5 units. For example, a roll of 25 with the player 4 units away fires DodgeL.
                // Only the flag and trigger are set here; the movement happens at the end of this
                // method.
                if(!fireOK && !shieldOK)
                {
                    int bossRna = Random.Range(0, 100);
                    if(bossRna < 10 && playerDistance < 5 &&!dodgeOK)
                    { 
                        dodgeOK = true;
                        anim.SetTrigger("Dodge");
                    }

                    if (bossRna >= 10 && bossRna < 40 && !dodgeLOK && playerDistance < 5)
                    {

                        dodgeLOK = true;
                        anim.SetTrigger("DodgeL");
                    }

                    if (bossRna >= 40 && bossRna < 70 && !dodgeROK && playerDistance < 5)
                    {

                        dodgeROK = true;
                        anim.SetTrigger("DodgeR");
                    }
                }

                if (actor != null)
                {
                    // The wander targets are cleared on every step while a player exists, so the
                    // spawn-point path is only kept while the player is 15 or more units away.
                    enemyTarget2 = null;
                    aimTarget2 = null;
                    dia = actor.transform.position - transform.position;
                    diz = Vector3.SqrMagnitude(dia);
                    enemyPos = Mathf.Sqrt(diz);
                    // Within 15 units the boss locks onto the player, resumes the agent and walks
                    // toward the player's current position.
                    if (enemyPos <= 15)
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
                        if (navMeshAgent.isOnNavMesh)
                        {
                            navMeshAgent.SetDestination(enemyTarget.position);
                        }
                        
                    }
                    if (enemyPos <= 2.3f)
                    {
                        
                        walkOK = false;
                        anim.SetBool("Walk", false);

                        UpdateAttack();
                    }
                }

                // These range tiers overlap, so UpdateAttack can run several times in one step. At
                // distance 2 it runs from the 2.3, 3 and 5 checks, three times in all; at 4 it
                // runs twice, and at 6 once.
                if (enemyPos <= 7 && enemyPos > 3)
                {
                    UpdateAttack();
                }
                if (enemyPos <= 3)
                {
                    anim.SetBool("Walk", false);
                    UpdateAttack();
                    if (!fireOK && !shieldOK)
                    {
                        int bossRna2 = Random.Range(0, 100);
                        if (bossRna2 < 10 && playerDistance < 5 && !dodgeOK)
                        {
                            dodgeOK = true;
                            anim.SetTrigger("Dodge");
                        }

                        if (bossRna2 >= 10 && bossRna2 < 40 && !dodgeLOK && playerDistance < 5)
                        {

                            dodgeLOK = true;
                            anim.SetTrigger("DodgeL");
                        }

                        if (bossRna2 >= 40 && bossRna2 < 70 && !dodgeROK && playerDistance < 5)
                        {

                            dodgeROK = true;
                            anim.SetTrigger("DodgeR");
                        }
                    }
                }
                // Within 5 units the agent is halted, so from here on the boss turns and attacks
                // in place.
                if (enemyPos <= 5)
                {
                    walkOK = false;
                    if (navMeshAgent.isOnNavMesh)
                    {
                        navMeshAgent.isStopped = true;
                    }
                    anim.SetBool("Walk", false);
                    UpdateAttack();
                }
                
                

                // At exactly 15 units both this and the chase branch run. Beyond that the boss
                // drops its targets and, only once, walks to a random SpawnP object; off the
                // NavMesh it takes just one MoveTowards step.
                if (enemyPos >= 15)
                {
                    Debug.Log("BOSSMOVE");
                    if (navMeshAgent.isOnNavMesh)
                    {
                        navMeshAgent.isStopped = false;
                    }
                    aimTarget = null;
                    enemyTarget = null;
                    if (enemyTarget2 == null && enemyS == false)
                    {
                        enemyS = true;
                        SearchEnemy();
                        enemyTarget2 = aimTarget2;
                        navMeshAgent.enabled = true;
                        anim.SetBool("Walk", true);

                        if (enemyTarget2 != null)
                        {
                            if (navMeshAgent.isOnNavMesh)
                            {
                                navMeshAgent.SetDestination(enemyTarget2.position);
                            }
                            else
                            {
                                transform.position = Vector3.MoveTowards(transform.position, enemyTarget2.position, walkSpeed * Time.deltaTime);
                            }
                        }

                    }

                }
            }
        }
        // minShoothingDistance is also reset here, and the 7-unit cap sets the outer edge of
        // UpdateAttack's ranged branch.
        maxShoothingDistance = 7f;
        minShoothingDistance = 0f;
        if (enemyTarget == transform)
        {
            enemyTarget = null;
        }
        if (foward)
        {
            transform.position = transform.position + transform.forward * 0.06f;
        }
        if (killOnce)
        {
            swordB.enabled = false;
            if (sword2 != null)
            {
                swordB2.enabled = false;
            }
        }
        // The controller comes back as soon as no dodge flag is set, undoing the agent-only state
        // Update may have set.
        if (!dodgeOK && !dodgeLOK && !dodgeROK)
        {
            chara.enabled = true;
        }
        // Each dodge block clears the other flags before the next check, so dodgeOK wins when
        // several are set. At a 0.02 s fixed step, the 0.4 s until Chara gives about 20 steps:
        // roughly 2 units back or 6 units sideways.
        if (!fireOK && !shieldOK)
        {
            if (dodgeOK)
            {
                dodgeBody.SetActive(true);

                dodgeROK = false;
                dodgeLOK = false;
                foward = false;

                chara.enabled = false;

                DBack();
                if (!IsInvoking("Chara")) Invoke("Chara", 0.4f);
            }

            if (dodgeLOK)
            {
                dodgeBody.SetActive(true);

                dodgeROK = false;
                dodgeOK = false;
                foward = false;

                chara.enabled = false;

                DLeft();
                if (!IsInvoking("Chara")) Invoke("Chara", 0.4f);
            }

            if (dodgeROK)
            {
                dodgeBody.SetActive(true);

                dodgeLOK = false;
                dodgeOK = false;
                foward = false;

                chara.enabled = false;

                DRight();

                if (!IsInvoking("Chara")) Invoke("Chara", 0.4f);
            }

            if (foward)
            {
                dodgeBody.SetActive(true);

                dodgeLOK = false;
                dodgeROK = false;
                dodgeOK = false;

                chara.enabled = false;

                DFoward();

                if (!IsInvoking("Chara")) Invoke("Chara", 0.4f);
            }
        }



    }
    public int EnemyLV()
    {
        return enemyLevel;
    }
    /// <summary>
    /// Spawns the blade object at firePoint's position and rotation and destroys it after 0.6
    /// seconds.
    /// </summary>
    public void BossBlade()
    {
        GameObject oBb = Instantiate(bossBlade, firePoint.transform.position, firePoint.transform.rotation);
        Destroy(oBb, 0.6f);
    }
    /// <summary>
    /// The dodge offsets are fixed per call and not scaled by time, so the total distance depends
    /// on how many physics steps pass before Chara runs.
    /// </summary>
    void DBack()
    {
        transform.position = transform.position - transform.forward * 0.1f;
    }
    void DLeft()
    {
        transform.position = transform.position - transform.right * 0.3f;
    }
    void DRight()
    {
        transform.position = transform.position + transform.right * 0.3f;
    }
    void DFoward()
    {
        transform.position = transform.position + transform.forward * 0.2f;
    }
    /// <summary>
    /// Ends every kind of dodge at once and gives movement back to the controller; it is the shared
    /// end for the 0.4-second Invoke in FixedUpdate.
    /// </summary>
    void Chara()
    {
        dodgeBody.SetActive(false);
        chara.enabled = true;
        dodgeLOK = false;
        dodgeOK = false;
        dodgeROK = false;
        foward = false;

    }
    public void Slash1()
    {
    }



    public void StaminaMinus()
    {
    }

    /// <summary>
    /// Both animator bools are cleared but only rightWalk is reset, so LeftEnd is still needed to
    /// end a left sidestep.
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

    public bool FireOK()
    {
        return fireOK;
    }

    public bool ShieldOK()
    {
        return shieldOK;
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

    /// <summary>
    /// Same spawn as BossBlade, with the swing sound played first.
    /// </summary>
    public void SwordP()
    {
        audioSource.PlayOneShot(swordSwingSound);
        GameObject oBb = Instantiate(bossBlade, firePoint.transform.position, firePoint.transform.rotation);
        Destroy(oBb, 0.6f);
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

    /// <summary>
    /// BoxOn and BoxOff bracket the window in which the sword collider is active.
    /// </summary>
    public void BoxOff()
    {
        swordB.enabled = false;
    }

    public void BoxOn()
    {
        swordB.enabled = true;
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

    void KickDelay()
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

    public float EnemyAttackP()
    {
        return enemyAttackPoint;
    }

    /// <summary>
    /// Needs at least one object tagged SpawnP: int Random.Range excludes the upper bound, so the
    /// index is valid, but with none found the array is empty and index 0 throws.
    /// </summary>
    void SearchEnemy()
    {
        GameObject[] objectPoint = GameObject.FindGameObjectsWithTag("SpawnP");

        int rna = Random.Range(0, objectPoint.Length);
        aimTarget2 = objectPoint[rna].transform;
        enemyTarget2 = this.aimTarget2;
    }

    /// <summary>
    /// One roll in ten picks the player, any other roll picks the object tagged Friend. If that
    /// object is missing, aimTarget keeps its old value. After 20 seconds all three targets are
    /// cleared, and FixedUpdate then restarts this coroutine on its next step.
    /// </summary>
    IEnumerator SearchEnemy2()
    {
        int rna = Random.Range(0, 10);
        if(rna == 0)
        {
            player = actor;
            if (actor != null)
            {
                aimTarget = player.transform;
            }
            enemyTarget = this.aimTarget;
        }

        if (rna != 0)
        {
            player = friend;
            if(friend!=null)
            {
                aimTarget = player.transform;
            }
            enemyTarget = this.aimTarget;
        }

        yield return new WaitForSeconds(20f);
        player = null;
        aimTarget = null;
        enemyTarget = null;
        
    }



    protected virtual void UpdateAIStates()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        // With a target and no back-move the boss follows it; with no target only the run speed is
        // set.
        if (enemyTarget == null || !backMove)
        {
            if (enemyTarget != null)
            {
                UpdateFollow();
                return;
            }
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
        if (enemyTarget == null || backMove || !this.navMeshAgent.enabled || deathOK)
        {
            return;
        }
        var temprotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, temprotation, Time.deltaTime * rotateSpeed);
        distance = Vector3.Distance(transform.position, enemyTarget.position);
        navMeshAgent.stoppingDistance = stoppingFollowDistance;
        // For example, distance 6 gives runSpeed 3, distance 9 gives sprintSpeed 5, and distance
        // 13 leaves the current speed unchanged.
        if (distance <= followWalkDistance)
        {
            navMeshAgent.speed = walkSpeed;
        }
        else
        {
            if (distance <= followRunDistance)
            {
                navMeshAgent.speed = runSpeed;
            }
            else
            {
                if (distance <= followSprintDistance)
                {
                    navMeshAgent.speed = sprintSpeed;
                }
            }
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
        // Nothing is chosen without a target, while the agent is off, during a sidestep or off the
        // NavMesh.
        if (enemyTarget == null || !this.navMeshAgent.enabled || this.leftWalk || this.rightWalk)
        {
            return;
        }
        if (this.navMeshAgent.isOnNavMesh == false)
        {
            return;
        }
        else
        {

            if (enemyTarget != null)
            {
                var temprotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, temprotation, Time.deltaTime * rotateSpeed);
            }


            distance = Vector3.Distance(transform.position, enemyTarget.position);

            // Ranged branch with a roll in [0,200). Below 100 it attacks; 100 to 109 raises the
            // shield (Enemy tag only); 110 to 129 back-dodges within 5 units; 130 to 149 sidesteps
            // right; 150 to 169 sidesteps left; 170 and above goes to the reactive checks. Every
            // branch requires that no other action flag is set.
            if (distance > 1f && distance < this.maxShoothingDistance)
            {
                rna = Random.Range(0, 200);
                if (rna < 100 && !fireOK && !dodgeOK && !dodgeLOK && !dodgeROK && !foward && !shieldOK)
                {
                    // The roll is 1 to 14: 1 to 5 fires Fire (5 in 14), 6 to 10 fires Combo (5 in
                    // 14), and 11 to 14 fires Combo2 (4 in 14).
                    int rna2 = Random.Range(1, 15);
                    if (rna2 < 6)
                    {
                        navMeshAgent.isStopped = true;
                        anim.SetTrigger("Fire");
                        fireOK = true;
                    }
                    else if (rna2 >= 6 && rna2 <= 10)
                    {
                        navMeshAgent.isStopped = true;
                        fireOK = true;
                        anim.SetTrigger("Combo");
                    }
                    else
                    {
                        navMeshAgent.isStopped = true;
                        fireOK = true;
                        anim.SetTrigger("Combo2");
                    }

                }

                if (gameObject.tag == "Enemy" && rna >= 100 && rna < 110 && !shieldOK && !dodgeOK && !fireOK && !dodgeLOK && !dodgeROK && !foward)
                {
                    navMeshAgent.isStopped = true;
                    anim.SetTrigger("Shield");
                    shieldOK = true;
                }

                if (rna >= 110 && rna < 130 && !dodgeOK && distance < 5f && !fireOK && !shieldOK && !dodgeLOK && !dodgeROK && !foward)
                {
                    dodgeOK = true;
                    footS.pitch = 2;
                    footS.PlayOneShot(effectSound);
                    footS.pitch = 1;
                    anim.SetTrigger("Dodge");
                    // Dodge1 clears dodgeOK after 0.6 seconds, but Chara, invoked from
                    // FixedUpdate, may end the dodge first at 0.4 seconds.
                    Invoke("Dodge1", 0.6f);

                }
                if (rna >= 130 && rna < 150 && !rightWalk && !leftWalk && !fireOK && !shieldOK && !dodgeLOK && !dodgeOK && !dodgeROK && !foward)
                {
                    // The sidestep target is 2 or 3 units to the right, because the int Range
                    // excludes 4, plus 5 units forward from the current facing.
                    rightPos = transform.position + transform.right * Random.Range(2, 4) + transform.forward * 5;
                    anim.SetBool("Walk", false);
                    walkOK = false;

                    rightWalk = true;

                }
                if (rna >= 150 && rna < 170 && !leftWalk && !rightWalk && !fireOK && !shieldOK && !dodgeLOK && !dodgeOK && !dodgeROK && !foward)
                {
                    leftPos = transform.position - transform.right * Random.Range(2, 4) + transform.forward * 5;

                    anim.SetBool("Walk", false);
                    walkOK = false;

                    leftWalk = true;

                }


                if (rna >= 170)
                {
                    // Reactive choice, taken only while the player is attacking. A roll of 0
                    // shields, 1 dodges back, 2 dodges left, 3 dodges right and 4 starts Combo.
                    int rna2 = Random.Range(0, 5);
                    if (attackOK && rna2 == 0 && !shieldOK && !fireOK && !dodgeLOK && !dodgeROK && !dodgeOK && !foward)
                    {
                        navMeshAgent.isStopped = true;
                        anim.SetTrigger("Shield");
                        shieldOK = true;
                    }

                    if (attackOK && rna2 == 1 && !dodgeOK && !shieldOK && !fireOK && !dodgeLOK && !dodgeROK && !foward)
                    {
                        dodgeOK = true;
                        anim.SetTrigger("Dodge");


                    }
                    if (attackOK && rna2 == 2 && !dodgeLOK && !shieldOK && !fireOK && !dodgeROK && !dodgeOK && !foward)
                    {
                        dodgeLOK = true;
                        anim.SetTrigger("DodgeL");

                    }
                    if (attackOK && rna2 == 3 && !dodgeROK && !shieldOK && !fireOK && !dodgeLOK && !dodgeOK && !foward)
                    {
                        dodgeROK = true;
                        anim.SetTrigger("DodgeR");

                    }
                    if (attackOK && rna2 == 4 && !fireOK && !dodgeLOK && !dodgeROK && !foward && !shieldOK && !dodgeOK)
                    {
                        fireOK = true;
                        anim.SetTrigger("Combo");
                    }
                    if (attackOK && rna2 == 5 && !fireOK && !dodgeLOK && !dodgeROK && !foward && !shieldOK && !dodgeOK)
                    {
                        fireOK = true;
                        anim.SetTrigger("Combo2");

                    }
                }
                Quaternion nearRota = Quaternion.LookRotation(enemyTarget.position - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, nearRota, Time.deltaTime * rotateSpeed);
            }
            int rna3 = Random.Range(0, 150);
            // Close range gets its own roll in a local rna. Within 5 units inside the ranged
            // window both branches roll, and a flag set by the first blocks the second.
            if (distance <= 5)
            {
                int rna = Random.Range(0, 200);
                if (rna < 100 && !fireOK && !dodgeOK && !dodgeLOK && !dodgeROK && !foward && !shieldOK)
                {
                    int rna2 = Random.Range(1, 15);
                    if (rna2 < 6)
                    {
                        navMeshAgent.isStopped = true;
                        anim.SetTrigger("Fire");
                        fireOK = true;
                    }
                    else if (rna2 >= 6 && rna2 <= 10)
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
                if (gameObject.tag == "Enemy" && rna >= 100 && rna < 110 && !shieldOK && !dodgeOK && !fireOK && !dodgeLOK && !dodgeROK && !foward)
                {
                    navMeshAgent.isStopped = true;
                    anim.SetTrigger("Shield");
                    shieldOK = true;
                }


                if (rna >= 110 && rna < 130 && !dodgeOK && distance < 5f && !fireOK && !shieldOK && !fireOK && !dodgeLOK && !dodgeROK && !foward)
                {
                    dodgeOK = true;
                    anim.SetTrigger("Dodge");
                    Invoke("Dodge1", 0.6f);

                }
                if (rna >= 130 && rna < 150 && !rightWalk && !leftWalk && !fireOK && !shieldOK && !dodgeLOK && !dodgeROK && !dodgeOK && !foward)
                {
                    walkOK = false;
                    rightPos = transform.position + transform.right * Random.Range(2, 4) + transform.forward * 5;

                    anim.SetBool("Walk", false);

                    rightWalk = true;


                }
                if (rna >= 150 && rna < 170 && !leftWalk && !rightWalk && !fireOK && !shieldOK && !dodgeLOK && !dodgeROK && !dodgeOK && !foward)
                {
                    walkOK = false;

                    leftPos = transform.position - transform.right * Random.Range(2, 4) + transform.forward * 5;


                    anim.SetBool("Walk", false);

                    leftWalk = true;
                }
            }
        }
        // This uses the field rna from the ranged roll, or the value left from an earlier call
        // when distance was outside that window. It can therefore repeat a reactive choice without
        // a new roll of 0 to 199.
        if (rna >= 170)
        {
            int rna2 = Random.Range(0, 5);
            if (attackOK && rna2 == 0 && !shieldOK && !fireOK && !dodgeLOK && !dodgeROK && !dodgeOK && !foward)
            {
                navMeshAgent.isStopped = true;
                anim.SetTrigger("Shield");
                shieldOK = true;
            }
            if (attackOK && rna2 == 1 && !shieldOK && !fireOK && !dodgeLOK && !dodgeROK && !dodgeOK && !foward)
            {
                dodgeOK = true;
                anim.SetTrigger("Dodge");
            }
            if (attackOK && rna2 == 2 && !shieldOK && !fireOK && !dodgeLOK && !dodgeROK && !dodgeOK && !foward)
            {
                dodgeLOK = true;
                anim.SetTrigger("DodgeL");
            }
            if (attackOK && rna2 == 3 && !shieldOK && !fireOK && !dodgeLOK && !dodgeOK && !dodgeROK && !foward)
            {
                dodgeROK = true;
                anim.SetTrigger("DodgeR");
            }
            if (attackOK && rna2 == 4 && !fireOK && !dodgeLOK && !dodgeROK && !foward && !shieldOK && !dodgeOK)
            {
                fireOK = true;
                anim.SetTrigger("Combo");

                if (attackOK && rna2 == 5 && !fireOK && !dodgeLOK && !dodgeROK && !foward && !shieldOK && !dodgeOK)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo2");

                }
            }
        }
    }

    /// <summary>
    /// Dodge1 to Dodge4 each end one dodge kind, hide the dodge body and give control back to the
    /// controller.
    /// </summary>
    public void Dodge1()
    {
        dodgeBody.SetActive(false);
        chara.enabled = true;
        dodgeOK = false;
    }

    public void Dodge2()
    {
        dodgeBody.SetActive(false);
        chara.enabled = true;
        dodgeLOK = false;
    }

    public void Dodge3()
    {
        dodgeBody.SetActive(false);
        chara.enabled = true;
        dodgeROK = false;
    }

    public void Dodge4()
    {
        dodgeBody.SetActive(false);
        chara.enabled = true;
        foward = false;
    }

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

    /// <summary>
    /// Clearing fireOK lets UpdateAttack pick a new action on its next call.
    /// </summary>
    public void FireDelay()
    {
        fireOK = false;
    }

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
    



    private void OnTriggerEnter(Collider other)
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }

        // Only objects tagged Enemy react. The first matching case sets damageOnce, so later cases
        // fail their check and at most one applies per contact.
        if (gameObject.tag == "Enemy")
        {
            // A shielded sword hit deals half of attack minus defense. For example, playerAP 30
            // and enemyDP 10 give 10 shielded, or 20 unshielded in the next case.
            if (other.gameObject.tag == "SwordP" && !damageOnce && shieldOK)
            {
                damageOnce = true;
                player = other.gameObject.transform.root.gameObject;

                GameObject efx = Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation);
                Destroy(efx, 0.8f);

                GetComponent<EnemyHealth>().TakeDamage2(transform.position, transform.position, (playerAP - enemyDP) / 2, other, null);
                anim.SetTrigger("SDamage");
                audioSource.PlayOneShot(blockSound);
                Invoke("DamageDelay", 0.5f);
            }

            if (other.gameObject.tag == "SwordP" && !damageOnce && !shieldOK)
            {
                damageOnce = true;
                player = other.gameObject.transform.root.gameObject;

                anim.SetTrigger("Damage");
                GetComponent<EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP - enemyDP, other, null);
                Invoke("DamageDelay", 0.5f);
            }

            // Punches only cause a block reaction while shielding; unshielded punches are not
            // handled here.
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

            // A kick passes the full playerAP to TakeDamage4 without subtracting enemyDP.
            if (other.gameObject.CompareTag("Kick") && !damageOnce && !shieldOK)
            {
                damageOnce = true;
                anim.SetTrigger("Damage");
                GetComponent<EnemyHealth>().TakeDamage4(other.transform.position, other.transform.position, playerAP, other, null);
                Invoke("DamageDelay", 0.15f);

            }

        }

        
    }
    /// <summary>
    /// A particle hit tagged SwordP deals attack minus defense and destroys the particle object's
    /// parent, so that object must have a parent.
    /// </summary>
    void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag == "SwordP" && !damageOnce && !shieldOK)
        {
            damageOnce = true;
            anim.CrossFade("damage_A", 0.2f);
            GetComponent<EnemyHealth>().TakeDamage2(transform.position, transform.position, playerAP - enemyDP, null, null);
            Destroy(other.gameObject.transform.parent.gameObject);
            Invoke("DamageDelay", 0.2f);
        }
    }

    public void EnemyHit2(Vector3 other2, GameObject other)
    {
        // killOnce is refreshed here because this can be called between the boss's own updates.
        EnemyHealth ene = GetComponent<EnemyHealth>();
        killOnce = ene.KillOnce();
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (!damageOnce && !shieldOK)
        {

            damageOnce = true;
            SwordCollider SC = other.gameObject.GetComponent<SwordCollider>();
            // The attacker is retargeted only if the boss already had a player: it takes the
            // object from the SwordCollider's Rooter, calls Off on it and turns enemyTarget toward
            // it.
            if (player != null)
            {


                player = SC.Rooter();
                SC.Off();
                enemyTarget = player.transform;
            }
            // This path ignores enemyDP: playerAP 30 deals 30 unshielded, or 15 through the shield
            // in the next branch.
            GetComponent<EnemyHealth>().TakeDamage(bloodPos, bloodPos, playerAP, other.gameObject.GetComponent<MeshCollider>(), null);
            Invoke("DamageDelay", 0.2f);
            return;
        }
        else if (!damageOnce && shieldOK)
        {
            damageOnce = true;
            SwordCollider SC = other.gameObject.GetComponent<SwordCollider>();
            if (player != null)
            {


                player = SC.Rooter();
                SC.Off();
                enemyTarget = player.transform;
            }
            GameObject efx = Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation);
            Destroy(efx, 0.8f);
            GetComponent<EnemyHealth>().TakeDamage(bloodPos, bloodPos, playerAP * 0.5f, other.gameObject.GetComponent<MeshCollider>(), null);
            anim.SetTrigger("SDamage");
            audioSource.PlayOneShot(blockSound);
            Invoke("DamageDelay", 0.2f);
            return;
        }
    }


    public void AttackNumberPlus()
    {
    }

    public void DodgeNumberPlus()
    {
    }

    public void DamageOff()
    {
        damageOnce = false;

    }

    public void BreakOff()
    {
        breakOn = false;
    }
    void BreakDelay()
    {
        breakOn = false;
    }

    /// <summary>
    /// While dead, damageOnce stays set and Death is re-fired, so no later hit registers.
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

    public BoxCollider ShieldB()
    {
        return shieldB;
    }



}
