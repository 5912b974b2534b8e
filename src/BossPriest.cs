/*
 * Drives a boss enemy on every physics step. It picks the player or a Friend-tagged companion as
 * its target, follows it with a NavMeshAgent, and rolls random numbers to choose casts, combos, a
 * shield, dodges and side steps. Each chosen action is held as a bool flag that blocks other picks
 * until a matching reset method clears it. Update applies gravity through the CharacterController,
 * turns the agent on or off by grounding, and reads game state and player stats from GameManager.
 * FixedUpdate chooses a target, runs UpdateAIStates, UpdateFollow and UpdateAttack in that order,
 * then moves the transform for any active dodge. OnTriggerEnter turns weapon hits into EnemyHealth
 * damage calls, and damageOnce keeps one hit from counting more than once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

using EnemyAI;

/// <summary>
/// Start must run before Update or FixedUpdate, because both use manager, chara, anim, navMeshAgent
/// and footS, which Start assigns. The object also needs an EnemyHealth component, which is fetched
/// on every step.
/// </summary>
public class BossPriest : MonoBehaviour
{
    /// <summary>
    /// These are the agent speeds UpdateFollow picks from the distance bands below. runSpeed is
    /// also the speed set when there is no target, and the speed used while backing away in
    /// UpdateAttack.
    /// </summary>
    [SerializeField]
    private float walkSpeed = 1.0f;
    [SerializeField]
    private float walkStepLength = 1.5f;
    [SerializeField]
    private float runSpeed = 3.0f;
    [SerializeField]
    private float runStepLength = 1.2f;
    [SerializeField]
    private float sprintSpeed = 5.0f;
    [SerializeField]
    private float sprintStepLength = 1.0f;
    [SerializeField]
    private float stepInterval = 5.0f;
    /// <summary>
    /// This multiplies Time.deltaTime in the Slerp toward the target. At 5 with a 0.02 s fixed
    /// step, each call closes 10% of the remaining angle.
    /// </summary>
    [SerializeField]
    private float rotateSpeed = 5.0f;
    [SerializeField]
    private bool canCrouch = true;
    [SerializeField]
    private float crouchSpeed = 1.5f;
    [SerializeField]
    private float crouchStepLength = 2.0f;
    [SerializeField]
    private float changePositionDelay = 3.0f;



    /// <summary>
    /// Copied into navMeshAgent.stoppingDistance on every follow step.
    /// </summary>
    [SerializeField]
    private float stoppingFollowDistance = 3.0f;
    /// <summary>
    /// Upper bounds of the speed bands, checked in increasing order: up to 5 walks, up to 7 runs,
    /// up to 11 sprints. Beyond 11 the agent keeps whatever speed it had last.
    /// </summary>
    [SerializeField]
    private float followWalkDistance = 5.0f;
    [SerializeField]
    private float followRunDistance = 7.0f;
    [SerializeField]
    private float followSprintDistance = 11.0f;
    /// <summary>
    /// FixedUpdate overwrites both shooting bounds with 10 and 0 on every step before UpdateAttack
    /// reads them, so the serialized values hold only until the first step.
    /// </summary>
    [SerializeField]
    private float maxShoothingDistance = 10.0f;
    [SerializeField]
    private float minShoothingDistance = 3.0f;


    private NavMeshAgent navMeshAgent;
    private AudioSource audioSource;
    private Animator anim;
    /// <summary>
    /// The transform the boss follows and attacks. Wherever a target is chosen it is set from
    /// aimTarget, and while it is null UpdateAIStates only resets the speed.
    /// </summary>
    private Transform enemyTarget;
    //ターゲット
    private GameObject player;
    /// <summary>
    /// True from the moment a Fire, Combo or Combo2 trigger is set until AttackDelay clears it.
    /// While it is true the agent is halted and no new action can be picked.
    /// </summary>
    private bool fireOK;

    private float gravity = 1000;//小さくしすぎると座標がうまくとれない
    private float distance;
    private Transform currentTarget;
    /// <summary>
    /// True while shielding. A Shield roll or ShieldOn sets it; ShieldOff, ShieldE or ShieldDelay
    /// clears it. It halts the agent, halves sword damage, and is the only state in which punches
    /// register.
    /// </summary>
    private bool shieldOK;
    private bool backMove;
    private GameObject gameManager;
    private GameManager manager;
    private GameObject body;
    private GameObject body2;

    public AudioClip walkSound;
    public AudioClip swordSwingSound;
    public AudioClip blockSound;
    public AudioClip kickSound;
    public GameObject smokeEffect;

    private AudioSource footS;
    public AudioClip footSound;
    public GameObject bladeEffect;

    public AudioClip dodgeSound;

    public GameObject magicShot;
    public GameObject magicMissile;
    public GameObject magicBomb;
    public AudioClip effectSound;
    public GameObject magicFire;

    public GameObject shieldA;

    /// <summary>
    /// Player attack, copied from GameManager.totalAttackPoint every frame and used by every damage
    /// call in OnTriggerEnter.
    /// </summary>
    private float playerAP;
    private float playerDP;
    private float attackPoint = 10;
    private float maxHP;
    /// <summary>
    /// Debounce for OnTriggerEnter: once a hit registers, later hits are ignored until DamageDelay
    /// or DamageOff resets it.
    /// </summary>
    private bool damageOnce;

    private GameObject sword;
    private GameObject shield;
    private BoxCollider swordB;
    private GameObject sword2;

    private BoxCollider swordB2;
    private BoxCollider shieldB;
    private bool deathOnce;
    private bool gameBegin;
    private bool deathOK;
    private Vector3 bloodPos;
    private bool walkOK;
    private bool breakOn;
    /// <summary>
    /// dodgeOK marks a backward dodge and is one of four movement flags, with dodgeLOK, dodgeROK
    /// and foward. While one is set, FixedUpdate disables the CharacterController and shifts the
    /// transform each step, and UpdateAttack starts no new action.
    /// </summary>
    private bool dodgeOK;
    private float nearDis;
    private float tmpDis;
    private Transform aimTarget;
    private GameObject objA;

    private Vector3 mov;
    private float attackPoint2;

    private bool gameOver;

    /// <summary>
    /// Target chosen by SearchEnemy from Dummy3-tagged objects. While enemyTarget2 is set
    /// FixedUpdate starts no SearchEnemy2, and choosing the player or friend clears both fields.
    /// </summary>
    private Transform aimTarget2;
    private Transform enemyTarget2;

    /// <summary>
    /// Side-step flags. UpdateAttack sets them and stores the goal in rightPos or leftPos. While
    /// either is set FixedUpdate skips targeting and attacks, and RightEnd or LeftEnd clears it.
    /// </summary>
    private bool rightWalk;
    private bool leftWalk;
    private Vector3 rightPos;
    private Vector3 leftPos;
    private bool foward;

    private CharacterController chara;

    private bool attackOK;
    private bool dodgeLOK;
    private bool dodgeROK;
    private bool shieldState;
    private bool kickOK;

    private GameObject foot;
    private SphereCollider footB;
    private bool killOnce;

    private bool awake;
    private bool rageSword;
    private int statusP;
    private int currentFloor;
    Vector3 playerPos;
    GameObject actor;
    float playerDistance;
    GameObject enemyObs;
    GameObject friend;
    float friendDistance;
    GameObject player2;
    Transform friendTransform;
    private bool equipOff;
    float realDamage;
    bool fireState;
    private PlayerAction playerA;
    bool fireDamage;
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
    
    /// <summary>
    /// Spawn anchors for Effect1, Effect2, Effect3 and Effect4, in that order, looked up by child
    /// name in Start.
    /// </summary>
    private GameObject firePoint;
    private GameObject firePoint2;
    private GameObject firePoint3;
    private GameObject firePoint4;

    // Use this for initialization
    protected virtual void Start()
    {
        // The shield visual starts hidden and is shown only from ShieldOn until ShieldOff.
        shieldA.SetActive(false);

        // transform.Find returns null for a missing child, so a prefab without a child named Foot
        // throws here; the same holds for the fire points below.
        footS = transform.Find("Foot").gameObject.GetComponent<AudioSource>();
        chara = GetComponent<CharacterController>();

        // GameManager is found once by name; every later step reads the start, game-over and clear
        // state through manager.
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();

        anim = GetComponent<Animator>();

        navMeshAgent = GetComponent<NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();

        firePoint = transform.Find("firePoint").gameObject;
        firePoint3 = transform.Find("firePoint3").gameObject;
        firePoint4 = transform.Find("firePoint4").gameObject;

        // firePoint2 sits deep in the hand bone path. It is looked up only for an instance named
        // BossPriest(Clone), the name Instantiate gives a copy of a prefab named BossPriest;
        // otherwise it stays null, and Effect2 reads it.
        if (gameObject.name == "BossPriest(Clone)")
        {
            firePoint2 = transform.Find("000/root/Hips/Spine/Spine1/Neck/RightShoulder/RightArm/RightForeArm/RightHand/firePoint2").gameObject;
            


        }

    }

    /// <summary>
    /// Runs every frame: applies gravity, turns the agent on or off by grounding, refreshes game
    /// state and player stats, computes realDamage, and disables sword colliders after death. No
    /// actions are chosen here; that happens in FixedUpdate.
    /// </summary>
    private void Update()
    {

        if (!chara.isGrounded)
        {
            // Gravity is 1000 times deltaTime; at 60 frames per second that asks one Move for
            // about 16.7 units of fall, which the controller's collision stops at the floor.
            mov = Vector3.zero;
            mov.y -= gravity;
            chara.Move(mov * Time.deltaTime);
            //地面に足がついていない時はエージェントを動かさない（天井にくっつくのを防ぐ）
            navMeshAgent.enabled = false;
        }
        //地面に足がついたときエージェントを再起動
        if (chara.isGrounded)
        {
            navMeshAgent.enabled = true;
        }

    

        // These reads come before the early return, so gameBegin, gameOver, playerAP and playerA
        // stay current even before the game starts or after it is over.
        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();
        playerAP = GameManager.totalAttackPoint;
        master = GameObject.FindGameObjectWithTag("Player");
        if(master != null)
        {
            playerA = master.GetComponent<PlayerAction>();
        }

        if (!gameBegin || gameOver)
        {
            return;
        }

        // attackOK copies PlayerAction.AttackOK from the Player-tagged object and gates the
        // reaction rolls in UpdateAttack. For an object named Boar it is not read and keeps its
        // last value.
        if (this.gameObject.tag == "Enemy")
        {
            GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
            if (playerObj != null)
            {
                if (playerObj.name != "Boar")
                {
                    PlayerAction pa = playerObj.GetComponent<PlayerAction>();
                    attackOK = pa.AttackOK();
                }
            }
        }
        // A computed damage of zero or less becomes 5. For example, attackPoint2 10 and defense 12
        // gives -2, which becomes 5.
        realDamage = attackPoint2 - playerDP;
        if (realDamage <= 0)
        {
            realDamage = 5;
        }

        // KillOnce from EnemyHealth reports death, and every death check in this class uses it.
        EnemyHealth eH = GetComponent<EnemyAI.EnemyHealth>();
        killOnce = eH.KillOnce();

        // playerDP is refreshed after realDamage is computed, so realDamage uses the defense read
        // on the previous frame.
        playerDP = GameManager.currentDefensePoint;
        //死亡時、当たり判定をなくす
        if (killOnce)
        {
            //当たり判定を消す
            if (sword != null)
            {
                swordB.enabled = false;
            }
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

    /// <summary>
    /// Main AI step. The order is: death check, side steps, choosing a target, UpdateAIStates, then
    /// the movement flags. The transform shifts run last, so they see the flags UpdateAttack set in
    /// this same step.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();
        bool clearOK = manager.ClearOK();
        EnemyHealth eH = GetComponent<EnemyAI.EnemyHealth>();
        killOnce = eH.KillOnce();
        // A cleared stage also stops the AI here, a check Update does not make.
        if (!gameBegin || gameOver || clearOK)
        {
            return;
        }

        if (killOnce)
        {
            // After death the Death trigger is set again on every step, and the rest of this
            // method is skipped.
            anim.SetTrigger("Death");
            return;

        }

        // A side step keeps setting its destination each step. One Invoke, scheduled on its
        // first step, calls RightEnd or LeftEnd 2 seconds later to clear the flag and the
        // animator bool.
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

        bloodPos = transform.position + new Vector3(0, 1, 0);

        // While a side step runs, choosing a target and UpdateAIStates are skipped, so the boss
        // neither turns nor attacks until the flag is cleared.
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


        // When no target is held and no Dummy3 target is set, a search starts. It restarts every
        // step until one of these fields is filled, replacing the search still running.
        if (enemyTarget == null && this.gameObject.tag == "Enemy" && enemyTarget2 == null || aimTarget == null && this.gameObject.tag == "Enemy" && enemyTarget2 == null || player == null && this.gameObject.tag == "Enemy" && enemyTarget2 == null)
        {
            StopCoroutine("SearchEnemy2");
            StartCoroutine("SearchEnemy2");

        }

        // When the current target is tagged Friend and is within 20 units, the boss keeps walking
        // to it and moves the destination to the friend's position each step.
        if (this.gameObject.tag == "Enemy" && player != null && friend != null)
        {

            friendDistance = Vector3.Distance(friend.transform.position, transform.position);
            if (player.tag == "Friend" && friendDistance < 20)
            {
                
                    anim.SetBool("Walk", true);
                    aimTarget = friendTransform;
                enemyTarget = aimTarget;
                 navMeshAgent.SetDestination(enemyTarget.position);
                
            }
        }

        if (player != null && actor != null && navMeshAgent.enabled == true && this.gameObject.tag != "Friend" && navMeshAgent.isOnNavMesh == true)//friendにしないと、スタックする
        {
            // The picks below run in order and each one overwrites the one before, so the last
            // match wins. Example: friend at 12 and player at 8 units; the friend block first
            // targets the friend, then the comparison below switches to the player.
            if (friend != null)
            {
                friendDistance = Vector3.Distance(friend.transform.position, transform.position);

                if (friendDistance < 20)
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

            // actor is non-null here, as the block needs a Player-tagged object. player is set
            // from actor or friend.
            playerDistance = Vector3.Distance(actor.transform.position, transform.position);

            if (friend == null)
            {
                if (playerDistance < 20)
                {
                    anim.SetBool("Walk", true);
                    aimTarget2 = null;
                    enemyTarget2 = null;
                    player = actor;
                    aimTarget = player.transform;
                    enemyTarget = aimTarget;
                    navMeshAgent.SetDestination(enemyTarget.position);
                }
            }
            // With equal distances neither comparison holds, so the friend picked above stays the
            // target when it is within 20.
            if (friend != null)
            {
                if (playerDistance < friendDistance && playerDistance < 20f)
                {
                    anim.SetBool("Walk", true);
                    aimTarget2 = null;
                    enemyTarget2 = null;
                    player = actor;
                    aimTarget = player.transform;
                    enemyTarget = aimTarget;
                    navMeshAgent.SetDestination(enemyTarget.position);
                }
                if (playerDistance > friendDistance && friendDistance < 20f)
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

            if (playerDistance > 0.5f && player != null && navMeshAgent.enabled == false && playerDistance < 20)
            {
                aimTarget = player.transform;
                enemyTarget = aimTarget;
                navMeshAgent.enabled = true;
                anim.SetBool("Walk", true);
                navMeshAgent.SetDestination(enemyTarget.position);
            }
            else if (playerDistance >= 20)
            {
                // A player 20 or more units away halts the agent and the walk animation, even when
                // a friend was picked above. UpdateAttack, later in the same step, sets isStopped
                // back to false when its chase conditions hold.
                anim.SetBool("Walk", false);
                navMeshAgent.isStopped = true;
            }

        }




        maxShoothingDistance = 10;
        minShoothingDistance = 0;
        // Drops a target that is this boss itself, for which the follow and aim direction vectors
        // would be zero.
        if (enemyTarget == this.gameObject.transform)
        {
            enemyTarget = null;
        }


        // Casting or shielding halts the agent on each step. UpdateAttack sets isStopped false
        // again only when it resumes a chase with both flags clear.
        if (navMeshAgent.enabled == true)
        {
            if (fireOK || shieldOK)
            {
                navMeshAgent.isStopped = true;
                anim.SetBool("Walk", false);
            }
        }

        UpdateAIStates();

        // foward also pushes the boss 0.06 units along its forward here, before DFoward runs below
        // in the same step.
        if (foward)
        {
            transform.position = transform.position + transform.forward * 0.06f;//前進
        }

        if (killOnce && shieldOK == true)
        {
            if (sword != null)
            {
                swordB.enabled = false;
            }
            if (sword2 != null)
            {
                swordB2.enabled = false;
            }
        }

        // Only one movement runs per step: each block clears the other flags before it moves, and
        // the earlier block wins, so a back dodge takes precedence over left, right and foward.
        // The CharacterController is disabled while the transform is moved directly; Dodge1 to
        // Dodge4 or Chara turn it back on.
        if (dodgeOK == true)
        {
            dodgeROK = false;
            dodgeLOK = false;
            foward = false;
            chara.enabled = false;
            // DBack moves 0.5 units per step. If Dodge1 runs 0.6 s after the trigger, that is 30
            // steps at the default 0.02 s fixed step, about 15 units.
            DBack();
        }

        if (dodgeLOK == true)
        {
            dodgeROK = false;
            dodgeOK = false;
            foward = false;
            chara.enabled = false;
            DLeft();
        }

        if (dodgeROK == true)
        {
            dodgeLOK = false;
            dodgeOK = false;
            foward = false;
            chara.enabled = false;
            DRight();
        }

        if (foward == true)
        {
            dodgeLOK = false;
            dodgeROK = false;
            dodgeOK = false;
            chara.enabled = false;
            DFoward();
        }

        // A cast or shield cancels every movement flag, but only after this step's movement has
        // run.
        if (fireOK == true)
        {
            dodgeLOK = false;
            dodgeROK = false;
            dodgeOK = false;
            foward = false;
        }

        if (shieldOK == true)
        {
            dodgeLOK = false;
            dodgeROK = false;
            dodgeOK = false;
            foward = false;
        }
    }

    /// <summary>
    /// Spawns magicShot at firePoint with its rotation and destroys the copy after 0.7 seconds.
    /// </summary>
    public void Effect1()
    {

        Destroy(Instantiate(magicShot, firePoint.transform.position, firePoint.transform.rotation), 0.7f);
    }

    public void Effect2()
    {

        Destroy(Instantiate(magicMissile, firePoint2.transform.position, firePoint2.transform.rotation), 0.7f);
    }

    /// <summary>
    /// magicBomb is placed 1 to 4 units ahead of firePoint3 along the boss's forward, since integer
    /// Range leaves out 5. This method does not destroy the copy.
    /// </summary>
    public void Effect3()
    {

        Instantiate(magicBomb, firePoint3.transform.position + (transform.forward * (Random.Range(1, 5))), firePoint3.transform.rotation);

    }

    /// <summary>
    /// The fire is placed ahead of firePoint4 along the boss's forward and removed after 4 seconds.
    /// </summary>
    public void Effect4()
    {

        Destroy(Instantiate(magicFire, firePoint4.transform.position + (transform.forward * (Random.Range(1, 2))), firePoint4.transform.rotation), 4f);

    }

    /// <summary>
    /// Sets the shield flag and shows the shield visual together. ShieldOff undoes both, while
    /// ShieldE and ShieldDelay clear only the flag and leave shieldA as it is.
    /// </summary>
    public void ShieldOn()
    {
        shieldOK = true;
        shieldA.SetActive(true);
    }

    public void ShieldOff()
    {
        shieldOK = false;
        shieldA.SetActive(false);
    }

    /// <summary>
    /// The D methods move the transform by a fixed amount per call; FixedUpdate calls one of them
    /// once per step while its flag is set.
    /// </summary>
    private void DBack()
    {
        transform.position = transform.position - transform.forward * 0.5f;//後退
    }
    private void DLeft()
    {
        transform.position = transform.position - transform.right * 0.5f;
    }
    private void DRight()
    {
        transform.position = transform.position + transform.right * 0.5f;
    }
    private void DFoward()
    {
        transform.position = transform.position - transform.forward * 0.2f;
    }

    /// <summary>
    /// Turns the controller back on, as Dodge1 to Dodge4 do, without clearing any flag.
    /// </summary>
    private void Chara()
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
    /// Both animator bools are cleared, so a step in either direction ends the side-step animation,
    /// but only rightWalk is reset here.
    /// </summary>
    private void RightEnd()
    {
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        rightWalk = false;
    }

    private void LeftEnd()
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
    /// FireOK and Attack both report fireOK, and ShieldOK and Shield both report shieldOK, for
    /// callers outside this class.
    /// </summary>
    public bool FireOK()
    {
        return fireOK;
    }

    public bool ShieldOK()
    {
        return shieldOK;
    }

    // ==========================================================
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
    /// Each collider toggle checks its collider for null first, so calling it while the collider is
    /// unset does nothing.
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

    private void ShieldDelay()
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
    /// With a 29 in 30 chance (Range(0, 30) gives 0 to 29), picks the nearest Dummy3-tagged object
    /// as aimTarget2 and enemyTarget2, holds it for 10 seconds, then clears both and enemyS. With
    /// no Dummy3 objects it changes nothing.
    /// </summary>
    IEnumerator SearchEnemy()
    {

        int roll = Random.Range(0, 30);
        if (roll != 0)
        {
            if (GameObject.FindGameObjectsWithTag("Dummy3").Length != 0)
            {
                nearDis = 0;
                foreach (GameObject gos in GameObject.FindGameObjectsWithTag("Dummy3"))
                {
                    if (gos != null)
                    {
                        tmpDis = Vector3.Distance(gos.transform.position, transform.position);
                    }

                    // A nearDis of zero means "not set yet"; each search starts from zero.
                    if (nearDis == 0f || nearDis > tmpDis)
                    {
                        nearDis = tmpDis;
                        aimTarget2 = gos.transform;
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
    /// With a 1 in 10 chance the target is the player, if there is one, otherwise the companion.
    /// The choice is cleared after 20 seconds, which starts a new search.
    /// </summary>
    IEnumerator SearchEnemy2()
    {
        // Range(0, 10) gives 0 to 9. If the roll is 0 but no player exists, no field changes
        // before the wait.
        int roll = Random.Range(0, 10);
        if (roll == 0 && actor != null)
        {
            player = actor;
            aimTarget = player.transform;
            enemyTarget = aimTarget;

        }
        if (roll != 0)
        {
            // With no friend, player becomes null and enemyTarget takes whatever aimTarget already
            // held.
            player = friend;
            if (friend != null)
            {
                aimTarget = player.transform;
            }
            enemyTarget = aimTarget;
        }
        yield return new WaitForSeconds(20f);
        player = null;
        aimTarget = null;
        enemyTarget = null;

    }

    /// <summary>
    /// Follows only while a target exists and backMove is false. With no target it only sets the
    /// agent speed to runSpeed and leaves the destination as it was.
    /// </summary>
    protected virtual void UpdateAIStates()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;

        }

        if (enemyTarget != null && backMove == false)
        {
            UpdateFollow();
        }
        else if (enemyTarget == null)
            navMeshAgent.speed = runSpeed;
    }

    /// <summary>
    /// Turns toward the target, sets the stopping distance and picks a speed band, then calls
    /// UpdateAttack. All of this is skipped while the agent is disabled, so an airborne boss
    /// neither turns nor attacks.
    /// </summary>
    protected virtual void UpdateFollow()
    {
        //死亡したらはじく
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;

        }

        if (enemyTarget != null && backMove == false && navMeshAgent.enabled == true && deathOK == false)
        {
            // --- rotate settings ---
            Quaternion targetRotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotateSpeed);
            // -----

            distance = Vector3.Distance(transform.position, enemyTarget.position);
            navMeshAgent.stoppingDistance = stoppingFollowDistance;

            // Example: at 6 units the walk band fails and the run band matches, so the speed is 3;
            // at 12 units no band matches and the last speed stays.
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
    }

    /// <summary>
    /// On each step this may chase or halt, roll a ranged action within 10 units, back away 2
    /// units, then roll a close action within 6.5 units. A chosen action sets its flag and an
    /// animator trigger. Once fireOK, shieldOK, a dodge flag or foward is set, no later pick in the
    /// same step can start.
    /// </summary>
    protected virtual void UpdateAttack()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;

        }

        if (enemyTarget != null && navMeshAgent.enabled == true && leftWalk == false && rightWalk == false && navMeshAgent.isOnNavMesh == true)
        {
            distance = Vector3.Distance(transform.position, enemyTarget.position);

            if (Random.Range(0, 0) == 0) {if ( distance < 25f && distance > 0.5f && fireOK == false && shieldOK == false && dodgeOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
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

            // Ranged roll, entered while the target is within maxShoothingDistance. rand from
            // Range(0, 100) falls into bands: below 40 an attack, 40 to 44 a shield, 45 to 54 a
            // back dodge when closer than 2, 60 to 64 a right step, 65 to 69 a left step, 75 and
            // up a reaction to the player's attack. Other values only set Walk.
            if (Random.Range(0, 5) < 5 && distance > 0 && distance < maxShoothingDistance)
            {

                int rand = Random.Range(0, 100);
                anim.SetBool("Walk", true);

                if (rand < 40 && fireOK == false && dodgeOK == false && dodgeLOK == false && dodgeROK == false && foward == false && shieldOK == false)
                {
                    // v is 1 to 14. Values 1 to 5 cast Fire and 6 to 10 start Combo. Values 11 to
                    // 14 start Combo2 only beyond 5 units, so inside 5 units those four values
                    // start nothing.
                    int v = Random.Range(1, 15);
                    if (v < 6)
                    {
                        navMeshAgent.isStopped = true;
                        anim.SetTrigger("Fire");
                        fireOK = true;
                    }
                    else if(v >= 6 && v <= 10)
                    {
                        fireOK = true;
                        anim.SetTrigger("Combo");
                    }
                    else if(distance > 5)
                    {
                        fireOK = true;
                        anim.SetTrigger("Combo2");
                    }
                }

                // Only an Enemy-tagged boss raises its shield from this band.
                if (this.gameObject.tag == "Enemy" && rand >= 40 && rand < 45 && shieldOK == false && dodgeOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
                {
                    navMeshAgent.isStopped = true;
                    anim.SetTrigger("Shield");
                    shieldOK = true;
                }

                if (rand >= 45 && rand < 55 && dodgeOK == false && distance < 2f && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
                {
                    dodgeOK = true;
                    footS.pitch = 2;
                    footS.PlayOneShot(effectSound);
                    footS.pitch = 1;
                    anim.SetTrigger("Dodge");
                    // Dodge1 runs 0.6 seconds later to end the back dodge and turn the controller
                    // back on.
                    Invoke("Dodge1", 0.6f);

                }

                if (rand >= 60 && rand < 65 && rightWalk == false && leftWalk == false && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeOK == false && dodgeROK == false && foward == false)
                {
                    // Range(2, 4) gives 2 or 3, so the side-step goal is 2 or 3 units to the right
                    // and 5 ahead. FixedUpdate steers there on each step until the flag is
                    // cleared.
                    rightPos = transform.position + transform.right * Random.Range(2, 4) + transform.forward * 5;

                    anim.SetBool("Walk", false);
                    walkOK = false;
                    rightWalk = true;
                }

                if (rand >= 65 && rand < 70 && leftWalk == false && rightWalk == false && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeOK == false && dodgeROK == false && foward == false)
                {
                    leftPos = transform.position - transform.right * Random.Range(2, 4) + transform.forward * 5;
                    anim.SetBool("Walk", false);
                    walkOK = false;
                    leftWalk = true;
                }

                // Reactions need attackOK, which Update copies from the player's PlayerAction. h
                // from Range(0, 8) is 0 to 7: 0 shield, 1 back dodge, 2 left dodge, 3 right dodge,
                // 4 Combo, 5 Combo2 beyond 5 units, 6 or 7 halt.
                if (rand >= 75)
                {
                    int h = Random.Range(0, 8);
                    if (attackOK == true && h == 0 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                    {
                        navMeshAgent.isStopped = true;
                        anim.SetTrigger("Shield");
                        shieldOK = true;
                    }

                    if (attackOK == true && h == 1 && dodgeOK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
                    {
                        // Unlike the 45 to 54 band, no Dodge1 is scheduled here, so dodgeOK stays
                        // set until Dodge1 or DodgeDelay runs.
                        dodgeOK = true;
                        footS.pitch = 2;
                        footS.PlayOneShot(effectSound);
                        footS.pitch = 1;
                        anim.SetTrigger("Dodge");

                    }
                    if (attackOK == true && h == 2 && dodgeLOK == false && shieldOK == false && fireOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                    {
                        // dodgeLOK stays set, moving the boss 0.5 units left per step, until
                        // Dodge2 or DodgeDelayL clears it.
                        dodgeLOK = true;
                        footS.pitch = 2;
                        footS.PlayOneShot(effectSound);
                        footS.pitch = 1;
                        anim.SetTrigger("DodgeL");

                    }

                    if (attackOK == true && h == 3 && dodgeROK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeOK == false && foward == false)
                    {
                        dodgeROK = true;
                        footS.pitch = 2;
                        footS.PlayOneShot(effectSound);
                        footS.pitch = 1;
                        anim.SetTrigger("DodgeR");


                    }

                    if (attackOK == true && h == 4 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false && shieldOK == false && dodgeOK == false)
                    {
                        fireOK = true;
                        anim.SetTrigger("Combo");
                    }

                    if (distance > 5 && attackOK == true && h == 5 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false && shieldOK == false && dodgeOK == false)
                    {
                        fireOK = true;
                        anim.SetTrigger("Combo2");
                    }

                    if (h >= 6)                     
                    {
                        navMeshAgent.isStopped = true;
                        walkOK = false;
                        anim.SetBool("Walk", false);
                    }

                }

                // The boss turns toward the target again. When it is not shielding, casting or
                // back-dodging, it heads for a point 2 units behind itself at runSpeed, replacing
                // the chase destination set above.
                Quaternion targetRotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotateSpeed);
                if (shieldOK == false && fireOK == false && dodgeOK == false)
                {
                    Vector3 targetPos = transform.position - transform.forward * 2;
                    anim.SetBool("Walk", true);
                    navMeshAgent.SetDestination(targetPos);
                    navMeshAgent.speed = runSpeed;
                }
            }

            //どっしり構える
            if (Random.Range(0, 80) < 20 && foward == false && fireOK == false && shieldOK == false && distance > 0 && distance < 3 && dodgeLOK == false && dodgeROK == false && dodgeOK == false)
            {
                foward = true;
                footS.PlayOneShot(effectSound);
                anim.SetTrigger("Foward");
            }
            //距離が近かったら
            else if (distance <= 6.5f)
            {
                anim.SetBool("Walk", true);
                // Close roll, rolled separately from the ranged one. Its bands match the ranged
                // roll, except that the right step uses 55 to 59, reactions start at 70, and there
                // is no Combo2 reaction or halt among them.
                int rand = Random.Range(0, 100);

                if (rand < 40 && fireOK == false && dodgeOK == false && dodgeLOK == false && dodgeROK == false && foward == false && shieldOK == false)
                {
                    int v = Random.Range(1, 15);
                    if (v < 6)
                    {
                        navMeshAgent.isStopped = true;
                        anim.SetTrigger("Fire");
                        fireOK = true;
                    }
                    else if (v >= 6 && v <= 10)
                    {
                        fireOK = true;
                        anim.SetTrigger("Combo");
                    }
                    else if (distance > 5)
                    {
                        fireOK = true;
                        anim.SetTrigger("Combo2");
                    }
                }


                if (this.gameObject.tag == "Enemy" && rand >= 40 && rand < 45 && shieldOK == false && dodgeOK == false && fireOK == false
                    && dodgeLOK == false && dodgeROK == false && foward == false)
                {
                    navMeshAgent.isStopped = true;
                    anim.SetTrigger("Shield");
                    shieldOK = true;

                }

                //回避は距離が近い時のみ使う
                if (rand >= 45 && rand < 55 && dodgeOK == false && distance < 2f && fireOK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
                {
                    dodgeOK = true;
                    footS.pitch = 2;
                    footS.PlayOneShot(effectSound);
                    footS.pitch = 1;
                    anim.SetTrigger("Dodge");
                    Invoke("Dodge1", 0.6f);

                }
                if (rand >= 55 && rand < 60 && rightWalk == false && leftWalk == false && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                {
                    walkOK = false;
                    rightPos = transform.position + transform.right * Random.Range(2, 4) + transform.forward * 5;

                    anim.SetBool("Walk", false);
                    rightWalk = true;
                }
                if (rand >= 65 && rand < 70 && leftWalk == false && rightWalk == false && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                {
                    walkOK = false;
                    leftPos = transform.position - transform.right * Random.Range(2, 4) + transform.forward * 5;
                    anim.SetBool("Walk", false);
                    leftWalk = true;
                }

                if (rand >= 70)
                {
                    int h = Random.Range(0, 8);
                    if (attackOK == true && h == 0 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                    {
                        navMeshAgent.isStopped = true;
                        anim.SetTrigger("Shield");
                        shieldOK = true;
                    }

                    if (attackOK == true && h == 1 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                    {
                        dodgeOK = true;
                        footS.pitch = 2;
                        footS.PlayOneShot(effectSound);
                        footS.pitch = 1;
                        anim.SetTrigger("Dodge");

                    }
                    if (attackOK == true && h == 2 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                    {
                        dodgeLOK = true;
                        footS.pitch = 2;
                        footS.PlayOneShot(effectSound);
                        footS.pitch = 1;
                        anim.SetTrigger("DodgeL");

                    }

                    if (attackOK == true && h == 3 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                    {
                        dodgeROK = true;
                        footS.pitch = 2;
                        footS.PlayOneShot(effectSound);
                        footS.pitch = 1;
                        anim.SetTrigger("DodgeR");


                    }

                    if (attackOK == true && h == 4 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false && shieldOK == false && dodgeOK == false)
                    {
                        fireOK = true;
                        anim.SetTrigger("Combo");
                    }
                }
            }
        }
    }


    /// <summary>
    /// Dodge1 to Dodge4 each turn the CharacterController back on and clear one movement flag:
    /// back, left, right and foward, in that order.
    /// </summary>
    public void Dodge1()
    {
        chara.enabled = true;
        dodgeOK = false;
    }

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
    /// Clears the shield flag; for an Enemy-tagged boss it also disables shieldB.
    /// </summary>
    public void ShieldE()
    {
        shieldOK = false;

        if (this.gameObject.tag == "Enemy")
        {
            shieldB.enabled = false;
        }
    }

    /// <summary>
    /// The delay methods clear a flag without turning the CharacterController back on, so it stays
    /// off until a Dodge method or Chara runs.
    /// </summary>
    private void DodgeDelayR()
    {

        dodgeROK = false;
    }

    private void DodgeDelayL()
    {

        dodgeLOK = false;
    }

    private void FowardDelay()
    {

        foward = false;
    }



    public bool Attack()
    {
        return fireOK;
    }

    private void DodgeDelay()
    {

        dodgeOK = false;
    }


    /// <summary>
    /// The only place in this class that clears fireOK, so the boss stays locked in its cast or
    /// combo until this is called.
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

    private void OnTriggerEnter(Collider other)//攻撃判定と武器の判定と同期させる
    {

        // Only an Enemy-tagged boss reacts below. Each hit sets damageOnce first, so overlapping
        // colliders register once. The debounce resets after 0.5 s for swords and 0.15 s for
        // punches and kicks.
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;

        }

        if (this.gameObject.tag == "Enemy")
        {
            if (other.gameObject.tag == "SwordP")
            {
                // A shielded sword hit deals half damage through TakeDamage2; for example,
                // playerAP 30 and enemyDP 10 give 10. The attacker's root object becomes player.
                // Because damageOnce is now set, the unshielded branch below is skipped for the
                // same hit.
                if (damageOnce == false && shieldOK == true)
                {
                    damageOnce = true;

                    player = other.gameObject.transform.root.gameObject;
                    Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation), 0.8f);
                    GetComponent<EnemyHealth>().TakeDamage2(transform.position, transform.position, (playerAP - enemyDP) / 2, other, null);

                    anim.SetTrigger("SDamage");
                    audioSource.PlayOneShot(blockSound);
                    Invoke("DamageDelay", 0.5f);
                }

                if (damageOnce == false && shieldOK == false)
                {
                    damageOnce = true;

                    player = other.gameObject.transform.root.gameObject;


                    anim.SetTrigger("Damage");

                    // An unshielded sword hit passes the full playerAP minus enemyDP to
                    // TakeDamage.
                    GetComponent<EnemyHealth>().TakeDamage(transform.position, transform.position, (playerAP - enemyDP), other, null);

                    Invoke("DamageDelay", 0.5f);

                }
            }

            //パンチ攻撃検知部分

            if (other.gameObject.tag == "Punch")
            {
                // Punches register only while shielding: they play the block reaction and call no
                // damage method.
                if (damageOnce == false && shieldOK == true)
                {
                    damageOnce = true;

                    
                    
                    
                   anim.SetTrigger("SDamage");
                    audioSource.PlayOneShot(blockSound);
                    Invoke("DamageDelay", 0.15f);
                }
            }

            //パンチ攻撃検知部分2

            if (other.gameObject.tag == "Punch2")
            {
                if (damageOnce == false && shieldOK == true)
                {
                    damageOnce = true;



                   
                    anim.SetTrigger("SDamage");
                    audioSource.PlayOneShot(blockSound);
                    Invoke("DamageDelay", 0.15f);
                }
            }



            //パンチ攻撃検知部分3

            if (other.gameObject.tag == "Punch3")
            {
                if (damageOnce == false && shieldOK == true)
                {
                    damageOnce = true;



                   
                    anim.SetTrigger("SDamage");
                    audioSource.PlayOneShot(blockSound);
                    Invoke("DamageDelay", 0.15f);
                }
            }

            //キック攻撃検知
            if (other.gameObject.tag == "Kick")
            {
                // Kicks count only when the boss is not shielding. They pass the full playerAP and
                // use the kicking collider's position instead of the boss's.
                if (damageOnce == false && shieldOK == false)
                {
                    damageOnce = true;

                    anim.SetTrigger("Damage");

                    GetComponent<EnemyHealth>().TakeDamage4(other.transform.position, other.transform.position, playerAP, other, null);


                    Invoke("DamageDelay", 0.15f);

                }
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
    /// Resets the debounce at once, without DamageDelay's death check.
    /// </summary>
    public void DamageOff()
    {
        damageOnce = false;
    }






    public void BreakOff()
    {
        breakOn = false;
    }

    public void Jump()
    {
        footS.PlayOneShot(effectSound);
    }

    private void BreakDelay()
    {
        breakOn = false;
    }






    /// <summary>
    /// After death damageOnce stays set, so no further hits register.
    /// </summary>
    private void DamageDelay()
    {
        //死亡した時は止める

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
