/*
 * Drives a melee NavMeshAgent fighter that is tagged either Enemy or Friend. Start finds the
 * weapon and shield colliders by model name. FixedUpdate then applies gravity, reads game state
 * from GameManager, picks a target through the SearchEnemy coroutines and chases it. Close-range
 * decisions go to UpdateAttack, which rolls random numbers to fire animator triggers. Flags such
 * as fireOK, shieldOK, dodgeOK, rightWalk and leftWalk block new actions while one is running;
 * Invoke'd delay methods or public toggles clear them. OnTriggerEnter, OnParticleCollision and
 * EnemyHit2 pass hits to EnemyHealth behind the damageOnce latch.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

/// <summary>
/// Other components read this unit's state through FireOK, ShieldOK, EnemyAP and EnemyDP.
/// DefesenPointSet feeds enemyDP, which the trigger and particle damage formulas subtract from the
/// attacker's power.
/// </summary>
public class EnemyA2A : MonoBehaviour
{
    /// <summary>
    /// The fall speed while airborne: mov is zeroed and this subtracted from mov.y on every
    /// FixedUpdate, so each fall starts afresh at the same speed.
    /// </summary>
    private float gravity = 50.0f;
    [SerializeField] private float walkSpeed = 1.0f;	
    [SerializeField] private float walkStepLength = 1.5f;
    [SerializeField] private float runSpeed = 3.0f;
    [SerializeField] private float runStepLength = 1.2f;
    [SerializeField] private float sprintSpeed = 5f;
    [SerializeField] private float sprintStepLength = 1f;
    [SerializeField] private float stepInterval = 5f;
    [SerializeField] private float rotateSpeed = 5.0f;
    [SerializeField] private bool canCrouch = true;
    [SerializeField] private float crouchSpeed = 1.5f;
    [SerializeField] private float crouchStepLength = 2f;
    [SerializeField] private float changePositionDelay = 3f;
    /// <summary>
    /// UpdateFollow copies this into navMeshAgent.stoppingDistance each time it runs, so the agent
    /// halts this far from enemyTarget.
    /// </summary>
    [SerializeField] private float stoppingFollowDistance = 3f;
    /// <summary>
    /// UpdateFollow uses walkSpeed up to this distance, runSpeed up to followRunDistance and
    /// sprintSpeed up to followSprintDistance. Past the last tier the speed is left unchanged.
    /// Example: at 6 units the first test fails and the second passes, so the agent runs at 3. At
    /// 12 units no tier matches and the previous speed stays.
    /// </summary>
    [SerializeField] private float followWalkDistance = 5f;
    [SerializeField] private float followRunDistance = 7f;
    [SerializeField] private float followSprintDistance = 11f;
    /// <summary>
    /// FixedUpdate overwrites this with 3, and minShoothingDistance with 0, on every step the enemy
    /// chase block runs. Inspector values are replaced as soon as that block runs.
    /// </summary>
    [SerializeField] private float maxShoothingDistance = 10f;
    [SerializeField] private float minShoothingDistance = 3f;

    private NavMeshAgent navMeshAgent;
    private AudioSource audioSource;
    private Animator anim;
    private float attackPoint = 10.0f;
    private Transform enemyTarget;
    /// <summary>
    /// The object this unit is fighting. It can be the player, the stored friend, or, for
    /// Friend-tagged units, the nearest Enemy. enemyTarget and aimTarget normally hold its
    /// transform. EnemyHit2 and the SwordF retarget branches rewrite it to the attacker.
    /// </summary>
    private GameObject player;           
    /// <summary>
    /// Set true by an attack trigger. AttackDelay is the only method in this class that sets it
    /// false. While it is true it blocks the other action rolls, and FixedUpdate keeps the agent
    /// stopped.
    /// </summary>
    private bool fireOK = false;
    private float distance = 0;
    private Transform currentTarget;
    /// <summary>
    /// Set when a Shield trigger fires. SBoxOff, ShieldDelay, ShieldE and a blocked SwordP or
    /// SwordF hit clear it. While it is true, SwordP triggers and EnemyHit2 treat a hit as blocked.
    /// </summary>
    private bool shieldOK = false;
    private bool backMove = false;
    private GameObject gameManager;
    private GameManager manager;
    private float damageTime = 0;
    private int specialEffect;
    private bool poisionEffect;
    private bool electricEffect;
    private GameObject haloPoint;
    private GameObject electPoint;
    private bool effectON = false;
    private bool stalkerYes;
    public AudioClip walkSound;
    public AudioClip swordSwingSound;
    public AudioClip blockSound;
    public AudioClip footSound;
    public GameObject bladeEffect;
    public AudioClip dodgeSound;
    public GameObject trailColliderE;
    public AudioClip blockSound2;
    private GameObject hitStopObj;
    private GameObject firePoint;
    public GameObject rooter;
    private bool healSwordOn = false;
    private bool marking = false;

    private GameObject swordSource;
    /// <summary>
    /// Refreshed from GameManager.totalAttackPoint on every physics step. It is the attacker's
    /// power for player hits and for the first two SwordF trigger branches.
    /// </summary>
    private float playerAP = 10;
    private float playerDP = 0;
    private float animSpeed = 1.0f;
    private float maxHP;
    /// <summary>
    /// Latch that lets only one hit register until DamageOff or DamageDelay clears it. The Magic1,
    /// particle and EnemyHit2 paths schedule DamageDelay themselves. The SwordP and SwordF trigger
    /// paths leave the reset to a DamageOff call.
    /// </summary>
    private bool damageOnce = false;
    private GameObject sword;
    private GameObject shield;
    private BoxCollider swordB;
    private GameObject sword2;
    private BoxCollider swordB2;
    private BoxCollider shieldB;
    private bool deathOnce = false;
    private bool gameBegin;
    private bool deathOK = false;
    public GameObject bloodPos;
    private bool walkOK = false;
    private bool breakOn;
    private bool dodgeOK;
    private float nearDis;
    private float tmpDis;
    private Transform aimTarget;
    private GameObject objA;
    private Vector3 mov;
    private float attackPoint2 = 0;
    private bool gameOver;
    private Transform aimTarget2;
    private Transform enemyTarget2;
    private bool rightWalk = false;
    private bool leftWalk = false;    
    private Vector3 rightPos;
    private Vector3 leftPos;
    private bool foward = false;
	private CharacterController chara;
    private bool attackOK = false;
    private bool dodgeLOK = false;
    private bool dodgeROK = false;
    private bool killOnce;
    private GameObject actor;
    /// <summary>
    /// Distance to the Player-tagged object. The lunge check in FixedUpdate reads it, and
    /// SearchEnemy4 refreshes it too.
    /// </summary>
    private float playerDistance;
    private GameObject friend;
    private float friendDistance;
    private Transform friendTransform;
    private float realDamage;
    private PlayerAction playerA;
    private GameObject master;
    private float enemyAttackPoint;
    /// <summary>
    /// Set through DefesenPointSet and subtracted from the attacker's power in the trigger and
    /// particle damage formulas.
    /// </summary>
    private float enemyDP;
    private bool enemyS;
    private float goblinDP;
    private float goblinAP;
    /// <summary>
    /// Makes the trail collider object spawn only once. The first Fire, Combo or Combo2 from
    /// UpdateAttack's close-range branch instantiates it, and later attacks reuse it.
    /// </summary>
    private bool firstAttack;
    private GameObject pos1;
    private GameObject pos2;
    private GameObject pos3;
    private GameObject pos4;
    private float friendAP;
    private float friendDP;
    private bool shieldState;
    private TrailColliderE trailE;
    private bool inEffect;
    private float cardAttack;
    private Tiny.Trail trailB;
    private int markingCount = 0;
    private SkinnedMeshRenderer skinnedMesh;
    private bool questEnemy;
    private bool stopSword;
    private GameObject lockTargets;
    private Vector3 dia;
    private float diz;
    /// <summary>
    /// Distance from this unit to the Player-tagged object, not to enemyTarget, recomputed in the
    /// chase block. It decides between walking, attacking and giving up.
    /// </summary>
    private float enemyPos;
    private int enemyLevel;
    public float rotationSpeed = 5f;
    private Transform playerT;
    /// <summary>
    /// Only AttackRoutine sets it true, and it stays true for one animator state length. The
    /// far-distance branch of the chase clears it early.
    /// </summary>
    private bool isAttacking = false;
    public float attackDuration = 2f;
    public float fieldOfViewAngle = 45f;
    public float attackRange = 5f;

    // Use this for initialization
    protected virtual void Start ()
    {
        // Each component fetched here is later used without a null check. The object therefore
        // needs a CharacterController, Animator, NavMeshAgent and AudioSource, and the scene needs
        // an object named GameManager that carries a GameManager.
        chara = GetComponent<CharacterController> ();

        gameManager = GameObject.Find ("GameManager");
        manager = gameManager.GetComponent<GameManager> ();

        anim = GetComponent<Animator>();
        
        navMeshAgent = GetComponent<NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();

        

        // Instantiate appends (Clone) to copied names, so these branches match only spawned
        // copies. BoxOn, BoxOff and the death handling dereference swordB without a guard, so the
        // name must match one branch. Each branch also needs its exact bone path and the child
        // markers P1 to P4, because Find returns null and .gameObject then throws.
        if (gameObject.name == "Goblin(Clone)")
        {
            sword = transform.Find ("rig/root/ORG-hips/ORG-spine/ORG-ribs/ORG-shoulder_R/ORG-upper_arm_R/ORG-forearm_R/ORG-hand_R/Axe").gameObject;
            swordB = sword.GetComponent<BoxCollider> ();
            swordB.enabled = false;
            // The trail starts disabled, and BoxOn and BoxOff switch it together with the blade
            // collider.
            trailB = sword.GetComponent<Tiny.Trail> ();
            trailB.enabled = false;
            shield = transform.Find ("rig/root/ORG-hips/ORG-spine/ORG-ribs/ORG-shoulder_L/ORG-upper_arm_L/ORG-forearm_L/ORG-hand_L/Shield").gameObject;
            shieldB = shield.GetComponent<BoxCollider> ();
            shieldB.enabled = false;

            // P1 to P4 go to TrailColliderE.SwordPosition when the first attack spawns the trail
            // collider object.
            pos1 = sword.transform.Find ("P1").gameObject;
            pos2 = sword.transform.Find ("P2").gameObject;
            pos3 = sword.transform.Find ("P3").gameObject;
            pos4 = sword.transform.Find ("P4").gameObject;
        }

        if (gameObject.name == "OrcEnemy(Clone)")
        {
            sword = transform.Find ("ORK_Reference/ORK_Hips/ORK_Spine/ORK_Spine1/ORK_Spine2/ORK_RightShoulder/ORK_RightArm/ORK_RightForeArm/ORK_RightHand/Sword/Sword").gameObject;
            swordB = sword.GetComponent<BoxCollider> ();
            swordB.enabled = false;
            trailB = sword.GetComponent<Tiny.Trail> ();
            trailB.enabled = false;

            shield = transform.Find ("ORK_Reference/ORK_Hips/ORK_Spine/ORK_Spine1/ORK_Spine2/ORK_LeftShoulder/ORK_LeftArm/ORK_LeftForeArm/ORK_LeftHand/Shield").gameObject;
            shieldB = shield.GetComponent<BoxCollider> ();
            shieldB.enabled = false;

            pos1 = sword.transform.Find ("P1").gameObject;
            pos2 = sword.transform.Find ("P2").gameObject;
            pos3 = sword.transform.Find ("P3").gameObject;
            pos4 = sword.transform.Find ("P4").gameObject;
        }

        // No shield is assigned for this type, so shieldB stays null.
        if (gameObject.name == "Juggernaut(Clone)")
        {
            sword = transform.Find("Juggernaut_Reference/Juggernaut_Hips/Juggernaut_Spine/Juggernaut_Spine1/Juggernaut_Spine2/Juggernaut_RightShoulder/Juggernaut_RightArm/Juggernaut_RightForeArm/Juggernaut_RightHand/transform1/Juggernaut_Club1/Juggernaut_Club2/Cube").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;
            trailB = sword.GetComponent<Tiny.Trail> ();
            trailB.enabled = false;
            pos1 = sword.transform.Find("P1").gameObject;
            pos2 = sword.transform.Find("P2").gameObject;
            pos3 = sword.transform.Find("P3").gameObject;
            pos4 = sword.transform.Find("P4").gameObject;
        }

        if(gameObject.name == "Troll(Clone)")
        {
            sword = transform.Find("Armature/ROOT/Hips/Spine1/Spine2/Spine3/Scapula.R/Shoulder.R/Arm.R/Hand.R/weapon").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;
            trailB = sword.GetComponent<Tiny.Trail>();
            trailB.enabled = false;
            pos1 = sword.transform.Find("P1").gameObject;
            pos2 = sword.transform.Find("P2").gameObject;
            pos3 = sword.transform.Find("P3").gameObject;
            pos4 = sword.transform.Find("P4").gameObject;
        }
     
        if (gameObject.name == "KnightEnemy(Clone)")
        {
            // This is the int overload, so the upper bound is excluded and the level is at most 4.
            enemyLevel = Random.Range(GameManager.enemy2Limit, 5);
            // Knights get no Tiny.Trail, so trailB stays null and BoxOn and BoxOff skip it.
            sword = transform.Find ("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.r/arm_stretch.r/forearm_stretch.r/hand.r/Sword").gameObject;
            swordB = sword.GetComponent<BoxCollider> ();
            swordB.enabled = false;
            pos1 = sword.transform.Find ("P1").gameObject;
            pos2 = sword.transform.Find ("P2").gameObject;
            pos3 = sword.transform.Find ("P3").gameObject;
            pos4 = sword.transform.Find ("P4").gameObject;

            shield = transform.Find ("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.l/arm_stretch.l/forearm_stretch.l/hand.l/Shield").gameObject;
            shieldB = shield.GetComponent<BoxCollider> ();
            shieldB.enabled = false;
        }

        if (gameObject.name == "KnightEnemy2(Clone)")
        {
            enemyLevel = Random.Range(GameManager.enemy3Limit, 5);
            sword = transform.Find ("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.r/arm_stretch.r/forearm_stretch.r/hand.r/Sword").gameObject;
            swordB = sword.GetComponent<BoxCollider> ();
            swordB.enabled = false;
            pos1 = sword.transform.Find ("P1").gameObject;
            pos2 = sword.transform.Find ("P2").gameObject;
            pos3 = sword.transform.Find ("P3").gameObject;
            pos4 = sword.transform.Find ("P4").gameObject;

            // The second blade uses swordB2, which BoxOn2 and BoxOff2 toggle. This type has no
            // shield, so shieldB stays null. The SwordF branches treat it as unshielded, while
            // SwordP hits still follow shieldOK.
            sword2 = transform.Find ("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.l/arm_stretch.l/forearm_stretch.l/hand.l/Sword").gameObject;
            swordB2 = sword2.GetComponent<BoxCollider> ();
            swordB2.enabled = false;
        }
    }

    public void MarkOn()
    {
        marking = true;
    }

    public void MarkOff()
    {
        marking = false;
    }

    public bool MarkingEnemy()
    {
        return marking;
    }

    /// <summary>
    /// Goblins report goblinAP, which AttackPointSet sets together with enemyAttackPoint.
    /// </summary>
    public float EnemyAP()
    {
        if (gameObject.name == "Goblin(Clone)")
        {
            return goblinAP;
        }
        return enemyAttackPoint;
    }

    public void AttackPointSet(float at)
	{
		enemyAttackPoint = at;
		goblinAP = at;
	}

	public void DefesenPointSet(float de)
	{
		enemyDP = de;
	}

    /// <summary>
    /// Destroying swordSource takes the spawned trail collider object, which is parented to this
    /// unit, down with it.
    /// </summary>
    void OnDisable()
    {
        marking = false;
        Destroy(swordSource);
    }

    public bool MarkingReturn()
    {
        return marking;
    }

    public float EnemyAPReturn()
    {
        return enemyAttackPoint;
    }

    public void AT1()
    {
       
    }

    public void AT2()
    {
        
    }

    public void AT3()
    {
       
    }

    public float PlayerAP()
    {
        return playerAP;
    }

    public float EnemyDP()
    {
        return enemyDP;
    }

    void FixedUpdate()
    {
        // While airborne the agent is switched off and CharacterController.Move drops the unit at
        // a fixed speed, so the agent is not also driving the position. Time.deltaTime reads the
        // fixed step here, so at 0.02 s each step drops 50 times 0.02 = 1 unit.
        if (chara.isGrounded == false)
        {
            mov = Vector3.zero;
            mov.y -= gravity;
            chara.Move(mov * Time.deltaTime);
            navMeshAgent.enabled = false;
        }

        // Landing turns the agent back on before the AI below checks navMeshAgent.enabled.
        if(chara.isGrounded == true)
        {
            navMeshAgent.enabled = true;
        }

        RaycastHit hit;

        // A 1.3-unit forward ray that hits the player switches the CharacterController off. It
        // comes back on only when the ray hits nothing. A hit on any other collider leaves it in
        // whatever state it was already in.
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, 1.3f))
        {
            if(hit.collider.tag == "Player")
            {
                chara.enabled = false;
            }
        }
        else
        {
            chara.enabled = true;
        }

        // Game state and the player's attack power are read every physics step. The same reads
        // repeat further down, just before the started/over check.
        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();
        playerAP = GameManager.totalAttackPoint;

        master = GameObject.FindGameObjectWithTag("Player");
        
        if (master != null)
        {
            playerA = master.GetComponent<PlayerAction>();
        }

        // attackOK mirrors whether the current opponent is attacking. It gates the defensive block
        // and dodge rolls in UpdateAttack, where attack2Chance is 0 to 3. Enemies read it from the
        // player, and friends read it from their target's EnemyA2.
        if (gameObject.tag == "Enemy")
        {
			GameObject play = GameObject.FindGameObjectWithTag ("Player");

			if (play != null) 
			{
				PlayerAction pa = play.GetComponent<PlayerAction> ();
				attackOK = pa.AttackOK ();
			}
        }

        if (gameObject.tag == "Friend")
        {
			if (player != null) 
			{
				EnemyA2 friendAtk = player.GetComponent<EnemyA2> ();

				if (friendAtk != null) 
				{
					attackOK = friendAtk.FireOK ();
					shieldState = friendAtk.ShieldOK ();
				}
			}
        }

		// The spawned trail collider's tag decides which hit handlers treat it as a weapon. The
		// Friend check comes last, so a Friend-tagged orc still ends up with SwordF.
		if (swordSource != null)
		{
			if(gameObject.name == "OrcEnemy(Clone)")
			{
				swordSource.tag = "BSword";
			}

			if(gameObject.name == "Draugr(Clone)")
			{
				swordSource.tag = "Punch";
			}

			if(gameObject.tag == "Friend")
			{
				swordSource.tag = "SwordF";
			}
		}

		// This sets a floor under the damage figure. With attackPoint2 and playerDP both at their
		// start value of 0, 0 - 0 = 0 is raised to 5.
		realDamage = attackPoint2 - playerDP;
		if(realDamage <= 0)
		{
			realDamage = 5;
		}

        // EnemyHealth is fetched every step and used without a check, so it must be on the same
        // object.
        EnemyAI.EnemyHealth health = GetComponent<EnemyAI.EnemyHealth>();
        killOnce = health.KillOnce();
        // Weapon colliders are shut off on death here, before the game-state return. They
        // therefore go inert even when the game has not started or is over.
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

        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();
        killOnce = health.KillOnce();

        // Nothing below runs until GameManager reports a game that has started and is not over.
        if (!gameBegin || gameOver)
		{
			return;	
		}

        // The Death trigger is set again on every step while dead. The return keeps any movement
        // or attack from starting.
        if (killOnce)
        {

            anim.SetTrigger("Death");
            return;
        }

        // Stun and sidestep handling need the agent on a NavMesh. Off the mesh they are skipped,
        // but the sidestep return below still applies.
        if (navMeshAgent.isOnNavMesh)
        {
            // Each stunned step schedules another ElectDelay 8 s out. The first one to run clears
            // electricEffect, and the others still run ElectDelay again later.
            if (electricEffect)
            {
                walkOK = false;
                anim.SetBool("Stun", true);
                Invoke("ElectDelay", 8f);
                return;
            }

            // Sidesteps re-issue their destination every physics step. RightEnd and LeftEnd are
            // invoked once, 2 s after the first step, to end them. During a sidestep the early return below skips
            // targeting and attack logic.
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
        }

        if (rightWalk || leftWalk)
        {
            return;
        }

        // playerT is refreshed only while a Player-tagged object exists.
        actor = GameObject.FindGameObjectWithTag("Player");

        if (actor != null) playerT = actor.transform;

		if(gameObject.tag == "Enemy" && friend == null)
		{
			StopCoroutine ("SearchEnemy4");
			StartCoroutine ("SearchEnemy4");
		}

        if (actor != null)
        {
            playerDistance = Vector3.Distance(actor.transform.position, transform.position);
        }
        
        // Read together, each test needs the Enemy tag and no wander target, plus any one of
        // enemyTarget, aimTarget or player being null. The coroutine starts afresh on every
        // qualifying step. SearchEnemy2 makes its choice before its first yield, so each start
        // rerolls the target at once.
        if ((enemyTarget == null && gameObject.tag == "Enemy" && enemyTarget2 == null) || (aimTarget == null && gameObject.tag == "Enemy" && enemyTarget2 == null) || (player == null && gameObject.tag == "Enemy" && enemyTarget2 == null))
        {
            StartCoroutine("SearchEnemy2");
        }

        // Friend-tagged units use the same test but pick the nearest Enemy through SearchEnemy3.
        if ((enemyTarget == null && gameObject.tag == "Friend" && enemyTarget2 == null) || (aimTarget == null && gameObject.tag == "Friend" && enemyTarget2 == null) || (player == null && gameObject.tag == "Friend" && enemyTarget2 == null))
        {
            StartCoroutine("SearchEnemy3");
        }

		// The chase block runs only for non-Friend units, only with a player present and only with
		// the agent active on a NavMesh.
		if (player != null && actor != null && navMeshAgent.enabled == true && gameObject.tag != "Friend" && navMeshAgent.isOnNavMesh)
		{
			// An Enemy never keeps another Enemy as its target: it drops that target and starts a
			// fresh SearchEnemy2 roll.
			if(player.tag == "Enemy")
			{
				player = null;
				aimTarget = null;
				enemyTarget = null;
				StartCoroutine("SearchEnemy2");
			}

			enemyTarget2 = null;
			aimTarget2 = null;
            dia = actor.transform.position - transform.position;
            // The square root of the squared magnitude is the plain distance. For example, an
            // offset of (3, 0, 4) gives diz 25 and enemyPos 5.
            diz = Vector3.SqrMagnitude(dia);
            enemyPos = Mathf.Sqrt(diz);

            // Between 1.5 and 25 units the unit walks to enemyTarget. The distance is measured to
            // the player, so even with a friend targeted, this band follows how far away the
            // player is.
            if (enemyPos <= 25f && enemyPos >= 1.5f)
            {
                anim.SetBool("Walk", true);

                if (enemyTarget != null)
                {
                    navMeshAgent.isStopped = false;
                    navMeshAgent.SetDestination(enemyTarget.position);
                }
            }

            // Under 1.5 units the agent stops and UpdateAttack rolls an action. The sight check
            // below can call UpdateAttack a second time in the same step.
            if(enemyPos < 1.5f)
            {
                anim.SetBool("Walk", false);
                navMeshAgent.isStopped = true;

                UpdateAttack();
            }
            
            // At 25 units or more the unit drops its target, leaves any AttackRoutine state, and
            // heads for a spawn point that SearchEnemy chooses.
            if ((enemyPos >= 25f) && navMeshAgent.isOnNavMesh)
			{
                isAttacking = false;
                aimTarget = null;
				enemyTarget = null;

				// enemyS latches so that SearchEnemy does not run again while it is true. Only
				// arriving within 3 units of the spawn point clears it.
				if (enemyTarget2 == null && enemyS == false)
				{
					enemyS = true;
					SearchEnemy();
				}

				enemyTarget2 = aimTarget2;
				navMeshAgent.enabled = true;

				anim.SetBool("Walk", true);

				if (enemyTarget2 != null)
				{
					navMeshAgent.SetDestination(enemyTarget2.position);

					if (Vector3.Distance(transform.position, enemyTarget2.position) < 3.0f)
					{
						aimTarget2 = null;
						enemyTarget2 = null;
						enemyS = false;
					}
				}
			}

			maxShoothingDistance = 3.0f;
			minShoothingDistance = 0.0f;

			if (enemyTarget == this.gameObject.transform)
			{
				enemyTarget = null;
			}

			if (navMeshAgent.enabled == true)
			{
                
                // While attacking or blocking, the agent holds still and Walk is cleared. This
                // overrides the Walk set by the range checks above.
                if (fireOK == true || shieldOK == true)
                {
                    navMeshAgent.isStopped = true;
                    anim.SetBool("Walk", false);
                }
			}

            if (killOnce)
            {
                swordB.enabled = false;

                if (sword2 != null)
                {
                    swordB2.enabled = false;
                }
            }

            // Outside an AttackRoutine, a player in view and between 0.2 units and attackRange
            // gets an action roll. Otherwise the unit turns toward the player. Example: a player
            // in view at 4 units triggers UpdateAttack, while a player behind the unit at 4 units
            // triggers RotateTowardsPlayer.
            if (!isAttacking)
            {
                if (IsPlayerInSight())
                {
                    if (Vector3.Distance(transform.position, playerT.position) <= attackRange && Vector3.Distance(transform.position, playerT.position) > 0.2f)
                    {
                        UpdateAttack();
                    }
                    else
                    {
                        RotateTowardsPlayer();
                    }
                }
                else
                {
                    RotateTowardsPlayer();
                }
            }
            else
            {
                RotateTowardsPlayer();
            }
        
            // With the range 0 to 1049 and the threshold lungeChance < 100, a lunge fires on about
            // 9.5% of eligible physics steps. Eligible means the player is 4.5 to 10 units away, in
            // view, and no other action is active. AttackDelay clears fireOK and the sword
            // collider 0.4 s later.
            int lungeChance = Random.Range(0, 1050);

            if (!isAttacking && IsPlayerInSight() && lungeChance < 100 && fireOK == false && shieldOK == false && playerDistance > 4.5f && playerDistance < 10f && dodgeLOK == false && dodgeROK == false && dodgeOK == false)
            {
                // StartAttack runs before the Foward trigger is set. AttackRoutine's wait
                // therefore uses the length of the animator state that is already playing.
                StartAttack();
                fireOK = true;
                anim.SetTrigger("Foward");
                Invoke("AttackDelay", 0.4f);
            }
        }
    }

    void DodgeDelay1()
    {

    }

    /// <summary>
    /// Vector3.Angle is unsigned, so the view is a cone twice fieldOfViewAngle wide, 90 degrees by
    /// default. A player straight to the side sits at 90 degrees and is out of sight. playerT must
    /// already be set.
    /// </summary>
    bool IsPlayerInSight()
    {
        Vector3 targetDir = (playerT.position - transform.position).normalized;
        return Vector3.Angle(transform.forward, targetDir) < fieldOfViewAngle;
    }

    /// <summary>
    /// Does nothing unless enemyTarget is set. The Slerp turns toward the player on the horizontal
    /// plane only. LookAt then points the unit straight at enemyTarget in the same call, so the
    /// final facing follows enemyTarget, pitch included. The agent is also re-pointed at
    /// enemyTarget.
    /// </summary>
    void RotateTowardsPlayer()
    {
        if (enemyTarget != null)
        {
            Vector3 targetDir = (playerT.position - transform.position).normalized;
            Vector3 horizontalDir = new Vector3(targetDir.x, 0, targetDir.z);
            Quaternion aimRotation = Quaternion.LookRotation(horizontalDir);

            transform.rotation = Quaternion.Slerp(transform.rotation, aimRotation, Time.deltaTime * rotationSpeed);
            anim.SetBool("Walk", true);

            if (enemyTarget != null)
            {
                transform.LookAt(enemyTarget.position);
                navMeshAgent.SetDestination(enemyTarget.position);
            }
        }
    }

    public void ThrowOff()
	{ 
	}

    public void StartAttack()
    {
        if (!isAttacking)
        {
            StartCoroutine(AttackRoutine());
        }
    }

    /// <summary>
    /// StartCoroutine runs this up to the yield immediately, so isAttacking is already true when
    /// StartAttack returns. The wait equals the length of the layer 0 state current at that moment.
    /// StartAttack's guard stops a second routine while one is pending.
    /// </summary>
    IEnumerator AttackRoutine()
    {
        isAttacking = true;

        float waitTime = anim.GetCurrentAnimatorStateInfo(0).length;

        yield return new WaitForSeconds(waitTime);

        isAttacking = false;
    }

	public void QuestEnemySet()
	{
		questEnemy = true;
	}

	public void QuestEnemyOff()
	{
		questEnemy = false;
	}

	public bool StalkerState()
	{
		return stalkerYes;
	}

	public bool QuestEnemyYes()
	{
		return questEnemy;
	}

	void PoisonDelay()
	{
		effectON = false;
		haloPoint.SetActive (false);
		poisionEffect = false;
	}

	/// <summary>
	/// Ends the stun. Clearing electricEffect lets FixedUpdate go past the stun return, and Stun
	/// false releases the animator.
	/// </summary>
	void ElectDelay()
	{
		effectON = false;
		electricEffect = false;
		electPoint.SetActive (false);
		anim.SetBool ("Stun", false);
	}

	public void DodgeA()
	{}

	public void BBoxOn()
	{}

	public void BBoxOff()
	{}

	public void Land()
	{}

	public void AnimE()
	{}

	public void Slash1()
	{
		
	}

	public void StaminaMinus()
	{}

    /// <summary>
    /// This is the only reset of fireOK in this class. The lunge schedules it 0.4 s out. BoxOff
    /// also turns off the blade collider and trail.
    /// </summary>
    public void AttackDelay()
	{
		fireOK = false;
        BoxOff();
	}

	/// <summary>
	/// Both end methods clear both sidestep animator bools, but each one clears only its own walk
	/// flag.
	/// </summary>
	void RightEnd()
	{
		anim.SetBool ("Right", false);
		anim.SetBool ("Left", false);
        rightWalk = false;
	}

	void LeftEnd()
	{
		anim.SetBool ("Left", false);
		anim.SetBool("Right", false);
        leftWalk = false;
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
		if (swordSwingSound != null)
		{
			audioSource.PlayOneShot (swordSwingSound);
		}
	}

	/// <summary>
	/// PlayClipAtPoint plays footSound at this position on a temporary source at volume 2, separate
	/// from audioSource.
	/// </summary>
	public void FootP()
	{
		AudioSource.PlayClipAtPoint (footSound, this.gameObject.transform.position, 2f);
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
	/// shieldB is null for types built without a shield. The collider step is then skipped, but
	/// shieldOK is still cleared.
	/// </summary>
	public void SBoxOff()
	{
		if (shieldB != null) 
		{
			shieldB.enabled = false;
		}

		shieldOK = false;
	}

	public void SBoxOn()
	{
		if(shieldB != null)
		{
			shieldB.enabled = true;
		}

		shieldOK = true;
	}

	public void BoxOff()
	{
		swordB.enabled = false;

		if (trailB != null) 
		{
			trailB.enabled = false;
		}
	}

	/// <summary>
	/// swordB has no null guard, unlike trailB, which is null for knights.
	/// </summary>
	public void BoxOn()
	{
		swordB.enabled = true;

		if (trailB != null) 
		{
			trailB.enabled = true;
		}
	}

	/// <summary>
	/// Only KnightEnemy2 sets swordB2; for other types these calls do nothing.
	/// </summary>
	public void BoxOn2()
	{
		if (swordB2 != null) 
		{
			swordB2.enabled = true;
		}
	}

	public void BackA()
	{

	}

	/// <summary>
	/// While the opponent is found, FixedUpdate rewrites attackOK from that opponent's state on
	/// every step. In that case this reset lasts only until the next step.
	/// </summary>
	public void FireDelay()
	{
		attackOK = false;
	}

	public void BoxOff2()
	{
		if (swordB2 != null) 
		{
			swordB2.enabled = false;
		}
	}

	void ShieldDelay()
	{
		shieldOK = false;
	}

	/// <summary>
	/// Picks a random "SpawnP" object with 29 in 30 odds. It throws if none exist, because
	/// Random.Range(0, 0) returns 0 and spawnPoints[0] is out of range.
	/// </summary>
	void SearchEnemy()
	{
		int chance = Random.Range (0, 30);

		if(chance != 0)
		{
			GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag ("SpawnP");

			int i = Random.Range (0, spawnPoints.Length);
			aimTarget2 = spawnPoints [i].transform;
			enemyTarget2 = aimTarget2;
		}
	}

	/// <summary>
	/// The choice is made before the first yield, so it takes effect as soon as the coroutine
	/// starts; nothing happens after the 20 s wait. Rolls 0 to 2 (30%) target the player and rolls
	/// 3 to 9 (70%) target the stored friend. With no friend, aimTarget is left as it was and
	/// enemyTarget copies it.
	/// </summary>
	IEnumerator SearchEnemy2()
	{
		int chance = Random.Range (0, 10);

		if(chance < 3)
		{
			player = actor;

			if(player != null)
			{
				aimTarget = player.transform;
				enemyTarget = aimTarget;
			}
		}

		if(chance >= 3)
		{
			player = friend;

			if(friend != null)
			{
				aimTarget = player.transform;
			}

			enemyTarget = aimTarget;
		}

		yield return new WaitForSeconds (20);
	}

	/// <summary>
	/// Range(0, 0) always returns 0, so the pick runs every time, nearest first.
	/// </summary>
	IEnumerator SearchEnemy3()
	{
		GameObject[] enemies = GameObject.FindGameObjectsWithTag ("Enemy");
		int count = enemies.Length;

		int chance = Random.Range (0, 0);

		if (chance == 0 && count != 0) 
		{
			nearDis = 0;
			foreach (GameObject enemy in enemies)
			{
				tmpDis = Vector3.Distance(enemy.transform.position, this.transform.position);

				// nearDis 0 means nothing has been picked yet. For enemies at 5, 3 and 8 units,
				// the pick goes to 5, then to 3, and 8 is skipped, leaving the one at 3.
				if(nearDis == 0 || nearDis > tmpDis)
				{
					nearDis = tmpDis;
					player = enemy;
					aimTarget = player.transform;
					enemyTarget = aimTarget;
				}
			}
		}

		yield return new WaitForSeconds (20);
	}

	/// <summary>
	/// Stores the nearest "Friend" in friend with 40% odds. Once the 20 s wait ends, it clears the
	/// current target, forcing a fresh SearchEnemy2 roll. FixedUpdate restarts it on every step
	/// while friend is null, so only one runs and it clears once a friend has been found.
	/// </summary>
	IEnumerator SearchEnemy4()
	{
		GameObject[] friends = GameObject.FindGameObjectsWithTag ("Friend");

		int count = friends.Length;

		if (Random.Range (0, 10) < 4 && count != 0) 
		{
			nearDis = 0;
			foreach (GameObject ally in friends)
			{
				tmpDis = Vector3.Distance(ally.transform.position, this.transform.position);
				if (actor != null) playerDistance = Vector3.Distance(actor.transform.position, this.transform.position);

				if(nearDis == 0 || nearDis > tmpDis)
				{
					nearDis = tmpDis;
				
					friend = ally;
				}
			}
		}

		yield return new WaitForSeconds (20);

		player = null;
		aimTarget = null;
		enemyTarget = null;
	}

    /// <summary>
    /// With a target and backMove false, this hands off to UpdateFollow. With no target, it only
    /// sets the agent to run speed. A Friend with no player object also starts a SearchEnemy3 pick.
    /// </summary>
    protected virtual void UpdateAIStates()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }

        if (enemyTarget == null || (backMove == false))
        {
            if (enemyTarget != null)
            {
                UpdateFollow();
            }
            else
            {
                navMeshAgent.speed = runSpeed;
            }
        }

        if (player == null && gameObject.tag == "Friend")
        {
            StartCoroutine("SearchEnemy3");
        }
    }

    protected virtual void UpdateFollow()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }

        if (enemyTarget != null && (backMove == false) && navMeshAgent.enabled == true && deathOK == false)
        {
            distance = Vector3.Distance (transform.position, enemyTarget.position);
            // Set Speed
            navMeshAgent.stoppingDistance = stoppingFollowDistance;
                    
            if ( distance <= followWalkDistance )
                {
                    navMeshAgent.speed = walkSpeed;
                }
            else if ( distance <= followRunDistance )
                {
                    navMeshAgent.speed = runSpeed;
                }
            else if ( distance <= followSprintDistance )
                {
                    navMeshAgent.speed = sprintSpeed;
                }
				
			// A Friend never attacks the player, and an Enemy never attacks a Dummy-tagged target.
			// Both cases return before UpdateAttack.
			if (player != null)
			{
				GameObject play = GameObject.FindGameObjectWithTag ("Player");
				if(gameObject.tag == "Friend" && player == play)
				{
					return;
				}

				if(gameObject.tag == "Enemy" && player.tag == "Dummy")
				{
					return;
				}
			}	
				
			UpdateAttack ();

			if (player == null && gameObject.tag == "Friend")
			{
				StartCoroutine("SearchEnemy3");
			}
        }
    }

    protected virtual void UpdateAttack()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }

        // Every roll needs a target, an enabled agent on a NavMesh, and no sidestep in progress.
        if ((enemyTarget != null) && navMeshAgent.enabled == true && !leftWalk && !rightWalk && navMeshAgent.isOnNavMesh)
        {
            // Random.Range(0, 5) < 5 is always true, so this close-range branch depends only on
            // distance between 0.5 and 3.5, measured here as the enemy path skips UpdateFollow.
            distance = Vector3.Distance (transform.position, enemyTarget.position);
            if (Random.Range (0, 5) < 5 && distance > 0.5f && distance < 3.5f) 
			{
				// One roll from 0 to 99 picks at most one action, because the bands do not
				// overlap: 0-39 Fire, 40-44 Shield, 45-54 Dodge (only under 2 units), 60-64 right
				// sidestep, 65-69 left sidestep, and 75-99 a second roll. Rolls of 55-59 and 70-74
				// only set Walk. Each action also needs the flags in its own test to be clear.
				int chance = Random.Range (0, 100);
				anim.SetBool ("Walk", true);

                if (chance < 40 && fireOK == false && dodgeOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
				{
					// The trail collider object is spawned once, parented to this unit so it moves
					// with it, and given its owner through RooterSet. Combo and Combo2 below share
					// the same guard.
					if (firstAttack == false) 
					{
						firstAttack = true;
						swordSource = Instantiate (trailColliderE, this.transform.position, this.transform.rotation);
						trailE = swordSource.GetComponent<TrailColliderE> ();
						trailE.SwordPosition (pos1.transform, pos2.transform, pos3.transform, pos4.transform);
						swordSource.transform.parent = this.transform;
						trailE.RooterSet (gameObject);
					}

					// The agent stops for the swing, and fireOK then blocks other rolls until
					// AttackDelay clears it.
					navMeshAgent.isStopped = true;
					anim.SetTrigger ("Fire");
					fireOK = true;
				}

				if (gameObject.tag == "Enemy") 
				{
					if (chance >= 40 && chance < 45 && shieldOK == false && dodgeOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false) {
						navMeshAgent.isStopped = true;
						anim.SetTrigger ("Shield");
						shieldOK = true;
					}
				}

				if (gameObject.tag == "Friend") 
				{
					if (chance >= 40 && chance < 45 && shieldOK == false && dodgeOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false) {
						navMeshAgent.isStopped = true;
						anim.SetTrigger ("Shield");
						shieldOK = true;
					}
				}

				if (chance >= 45 && chance < 55 && dodgeOK == false && distance < 2.0f && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeROK == false && foward == false) {
					dodgeOK = true;
					walkOK = false;
					anim.SetBool ("Walk", false);
					anim.SetTrigger ("Dodge");
					Invoke ("DodgeDelay", 0.4f);
				}

				if (chance >= 60 && chance < 65 && rightWalk == false && leftWalk == false && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeOK == false && dodgeROK == false && foward == false) {

					// Random.Range(2, 4) is the int overload, so the side offset is 2 or 3.
					// Example: at the origin, facing +z, with a roll of 3, rightPos is (3, 0, 5),
					// which is 3 units right and 5 ahead. The left version mirrors x.
					rightPos = this.transform.position + this.transform.right * Random.Range (2, 4) + this.transform.forward * 5;
					anim.SetBool ("Walk", false);
					walkOK = false;
					rightWalk = true;
				}

				if (chance >= 65 && chance < 70 && leftWalk == false && rightWalk == false && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeOK == false && dodgeROK == false && foward == false) {
					leftPos = this.transform.position - this.transform.right * Random.Range (2, 4) + this.transform.forward * 5;
					anim.SetBool ("Walk", false);
					walkOK = false;
					leftWalk = true;
				}

				if (chance >= 75) {
					// Each result of the second roll except 6 to 9 needs an attacking opponent
					// (attackOK): 0 Shield, 1 Dodge, 2 DodgeL, 3 DodgeR, 4 Combo, 5 Combo2.
					// Results 6 to 9 stop the agent in place whatever attackOK is.
					int attack2Chance = Random.Range (0, 10);

					if (gameObject.tag == "Friend" && attackOK == true && attack2Chance == 0 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false) {
						navMeshAgent.isStopped = true;
						anim.SetTrigger ("Shield");
						shieldOK = true;
					}

					if (gameObject.tag == "Enemy" && attackOK == true && attack2Chance == 0 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false) {
						navMeshAgent.isStopped = true;
						anim.SetTrigger ("Shield");
						shieldOK = true;
					}

					if (attackOK == true && attack2Chance == 1 && dodgeOK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false) {
						dodgeOK = true;
						walkOK = false;
						anim.SetBool ("Walk", false);
						anim.SetTrigger ("Dodge");
						Invoke ("DodgeDelay", 0.4f);
					}

					if (attackOK == true && attack2Chance == 2 && dodgeLOK == false && shieldOK == false && fireOK == false && dodgeROK == false && dodgeOK == false && foward == false) {
						dodgeLOK = true;
						walkOK = false;
						anim.SetBool ("Walk", false);
						anim.SetTrigger ("DodgeL");
						Invoke ("DodgeDelayL", 0.4f);
					}

					if (attackOK == true && attack2Chance == 3 && dodgeROK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeOK == false && foward == false) {
						dodgeROK = true;
						walkOK = false;
						anim.SetBool ("Walk", false);
						anim.SetTrigger ("DodgeR");
						Invoke ("DodgeDelayR", 0.4f);
					}

					if (attackOK == true && attack2Chance == 4 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false  && shieldOK == false && dodgeOK == false) 
					{
						if (firstAttack == false) 
						{
							firstAttack = true;
							swordSource = Instantiate (trailColliderE, this.transform.position, this.transform.rotation);
							trailE = swordSource.GetComponent<TrailColliderE> ();
							trailE.SwordPosition (pos1.transform, pos2.transform, pos3.transform, pos4.transform);
							swordSource.transform.parent = this.transform;
							trailE.RooterSet (gameObject);
						}

						fireOK = true;
						anim.SetTrigger ("Combo");
					}

					if (attackOK == true && attack2Chance == 5 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false  && shieldOK == false && dodgeOK == false) 
					{
						if (firstAttack == false) 
						{
							firstAttack = true;
							swordSource = Instantiate (trailColliderE, this.transform.position, this.transform.rotation);
							trailE = swordSource.GetComponent<TrailColliderE> ();
							trailE.SwordPosition (pos1.transform, pos2.transform, pos3.transform, pos4.transform);
							swordSource.transform.parent = this.transform;
							trailE.RooterSet (gameObject);
						}

						fireOK = true;
						anim.SetTrigger ("Combo2");
					}

					if (attack2Chance >= 6) 
					{
						navMeshAgent.isStopped = true;
						walkOK = false;
						anim.SetBool ("Walk", false);
					}
				}

				// If no attack, block or dodge has started, the unit retreats toward a point 2
				// units behind itself at run speed. The return then skips the longer-range branch
				// below.
				if (shieldOK == false && fireOK == false && dodgeOK == false) 
				{
					Vector3 pos = this.transform.position - this.transform.forward * 2;
					anim.SetBool ("Walk", true);
					navMeshAgent.SetDestination (pos);
					navMeshAgent.speed = runSpeed;
				}

				return;
			}

            // This branch is reached only when distance is at most 0.5 or at least 3.5, so with
            // attackRange 5 it covers 3.5 to 5 units plus the very close case. Its bands differ
            // from the branch above. Fire also needs shieldOK false, the right sidestep is 55-59,
            // and 60-64 does nothing. The second roll starts at 70 and only while breakOn is
            // false. Combo and Combo2 here do not spawn the trail collider.
            if (distance <= attackRange)
            {
                anim.SetBool("Walk", true);
                int chance = Random.Range (0, 100);
               
				if (chance < 40 && fireOK == false && dodgeOK == false && dodgeLOK == false && dodgeROK == false && foward == false && shieldOK == false)
				{
                    navMeshAgent.isStopped = true;
                    anim.SetTrigger("Fire");
					fireOK = true;
				}

				if (gameObject.tag == "Enemy") 
				{
					if (chance >= 40 && chance < 45 && shieldOK == false && dodgeOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
					{
                        navMeshAgent.isStopped = true;
                        anim.SetTrigger("Shield");
                        shieldOK = true;
					}
				}

				if (gameObject.tag == "Friend") 
				{
					if (chance >= 40 && chance < 45 && shieldOK == false && dodgeOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
					{
                        navMeshAgent.isStopped = true;
                        anim.SetTrigger("Shield");
                        shieldOK = true;
					}
				}

				if (chance >= 45 && chance < 55 && dodgeOK == false && distance < 2.0f && fireOK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
				{
					dodgeOK = true;
					walkOK = false;
					anim.SetBool ("Walk", false);
					anim.SetTrigger ("Dodge");
					Invoke ("DodgeDelay", 0.4f);
				}

				if (chance >= 55 && chance < 60 && rightWalk == false && leftWalk == false && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
				{
					walkOK = false;

					rightPos = this.transform.position + this.transform.right * UnityEngine.Random.Range (2, 4) + this.transform.forward * 5;
					anim.SetBool ("Walk", false);
					rightWalk = true;
				}

				if (chance >= 65 && chance < 70 && leftWalk == false && rightWalk == false && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false) {
					walkOK = false;
					leftPos = this.transform.position - this.transform.right * UnityEngine.Random.Range (2, 4) + this.transform.forward * 5;
					anim.SetBool ("Walk", false);
					leftWalk = true;
				}

				if (chance >= 70 && breakOn == false) {
					int attack2Chance = Random.Range (0, 10);

					if (gameObject.tag == "Friend" && attackOK == true && attack2Chance == 0 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false) {
						navMeshAgent.isStopped = true;
						anim.SetTrigger ("Shield");
						shieldOK = true;
					}

					if (gameObject.tag == "Enemy" && attackOK == true && attack2Chance == 0 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false) {
						navMeshAgent.isStopped = true;
						anim.SetTrigger ("Shield");
						shieldOK = true;
					}

					if (attackOK == true && attack2Chance == 1 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
					{
						dodgeOK = true;
						walkOK = false;
						anim.SetBool ("Walk", false);
						anim.SetTrigger ("Dodge");
						Invoke ("DodgeDelay", 0.4f);
					}

					if (attackOK == true && attack2Chance == 2 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
					{
						dodgeLOK = true;
						walkOK = false;
						anim.SetBool ("Walk", false);
						anim.SetTrigger ("DodgeL");
						Invoke ("DodgeDelayL", 0.4f);
					}

					if (attackOK == true && attack2Chance == 3 && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
					{
						dodgeROK = true;
						walkOK = false;
						anim.SetBool ("Walk", false);
						anim.SetTrigger ("DodgeR");
						Invoke ("DodgeDelayR", 0.4f);
					}

					if (attackOK == true && attack2Chance == 4 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false  && shieldOK == false && dodgeOK == false) 
					{
						fireOK = true;
						anim.SetTrigger ("Combo");
					}

					if (attackOK == true && attack2Chance == 5 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false  && shieldOK == false && dodgeOK == false) 
					{
						fireOK = true;
						anim.SetTrigger ("Combo2");
					}

					if (attack2Chance >= 6) 
					{
						navMeshAgent.isStopped = true;
						walkOK = false;
						anim.SetBool("Walk", false);
					}
				}
			}
        }
    }

    public float EnemyAttackP()
    {
        return enemyAttackPoint;
    }

    /// <summary>
    /// For Friend units only the shieldOK flag is cleared; their shield collider keeps its state.
    /// </summary>
    public void ShieldE()
    {
        shieldOK = false;

        if(gameObject.tag == "Enemy" && shieldB != null)
        {
            shieldB.enabled = false;
        }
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

	/// <summary>
	/// Each dodge roll schedules its reset 0.4 s out, so a dodge blocks other actions for that
	/// long.
	/// </summary>
	void DodgeDelay()
	{
		dodgeOK = false;
	}

    public bool Shield()
    {
        return shieldOK;
    }

    protected void OnTriggerEnter(Collider other)
    {
        // A dead unit only sets the Death trigger again and shuts its blade collider.
        if (killOnce)
        {
            anim.SetTrigger("Death");
            swordB.enabled = false;
            return;
        }

        // Only Enemy-tagged units take damage here; Friend-tagged units ignore these triggers.
        if (gameObject.tag == "Enemy")
        {
            // The blocked SwordP branch clears shieldOK before the unblocked test below runs. The
            // damageOnce it sets keeps that test from also firing. A blocked hit halves the
            // difference: playerAP 10 and enemyDP 4 give (10 - 4) / 2 = 3, against 6 unblocked. No
            // floor applies, so an enemyDP above playerAP passes a negative amount.
            if (other.gameObject.tag == "SwordP" && damageOnce == false && shieldOK == true)
            {
                damageOnce = true;
            
                shieldOK = false;

                GameObject ef = Instantiate(bladeEffect, other.gameObject.transform.position, this.transform.rotation);

                Destroy(ef, 0.8f);

                GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(this.transform.position, this.transform.position, (playerAP - enemyDP) / 2.0f, other, null);
                anim.SetTrigger("SDamage");
                audioSource.PlayOneShot(blockSound);
            }

            if (other.gameObject.tag == "SwordP" && damageOnce == false && shieldOK == false)
            {
                damageOnce = true;
                anim.CrossFade("damage_A", 0.2f);
                GetComponent<EnemyAI.EnemyHealth>().TakeDamage(this.transform.position, this.transform.position, playerAP - enemyDP, other, null);
                // Only the unblocked player-sword hit reports to GameManager.SwordAttackOK.
                manager.SwordAttackOK();
            }

            // A type with no shield takes SwordF hits unblocked. The first two SwordF branches
            // consume damageOnce, so the later SwordF branches that retarget the attacker run only
            // when damageOnce was already false and the first ones did not match.
            if (other.gameObject.tag == "SwordF" && damageOnce == false && shieldB != null && shieldB.enabled == true)
            {
                // This branch keys on the shield collider being enabled, not on shieldOK, and
                // charges the player's attack power, not friendAP.
                damageOnce = true;

                shieldOK = false;

                GameObject ef = Instantiate(bladeEffect, other.gameObject.transform.position, this.transform.rotation);

                Destroy(ef, 0.8f);

                GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(this.transform.position, this.transform.position, (playerAP - enemyDP) / 2.0f, other, null);
                anim.SetTrigger("SDamage");
                audioSource.PlayOneShot(blockSound);
            }

            if (other.gameObject.tag == "SwordF" && damageOnce == false && (shieldB == null || shieldB.enabled == false))
            {
                damageOnce = true;
                anim.CrossFade("damage_A", 0.2f);
                GetComponent<EnemyAI.EnemyHealth>().TakeDamage(this.transform.position, this.transform.position, playerAP - enemyDP, other, null);
            }

            // The spell object is destroyed on contact, and DamageDelay reopens the latch 0.2 s
            // later. A Magic1 hit while shieldOK is true matches nothing here: it does no damage
            // and the spell object is not destroyed.
            if (other.gameObject.tag == "Magic1" && damageOnce == false && shieldOK == false)
            {
                damageOnce = true;
                anim.CrossFade("damage_A", 0.2f);
                GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(this.transform.position, this.transform.position, (playerAP - enemyDP), null, null);
                Destroy(other.gameObject);
                Invoke("DamageDelay", 0.2f);
            }

            if (other.gameObject.tag == "SwordF" && damageOnce == false && shieldOK == true)
            {

                damageOnce = true;

                GameObject enemy;

                // The attacker is taken as a fixed number of ancestors above the blade, so this
                // branch assumes exactly that hierarchy depth. A shallower hierarchy throws on a
                // null parent.
                enemy = other.gameObject.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.gameObject;

                player = null;
                enemyTarget = null;
                aimTarget = null;

                player = enemy;
                enemyTarget = enemy.transform;
                aimTarget = enemyTarget;

                GameObject ef = Instantiate(bladeEffect, other.gameObject.transform.position, this.transform.rotation);
                Destroy(ef, 0.8f);

                GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(this.transform.position, this.transform.position, (friendAP - enemyDP) / 2.0f, other, null);
                anim.SetTrigger("SDamage");
                audioSource.PlayOneShot(blockSound);
            }

            if (other.gameObject.tag == "SwordF" && damageOnce == false && shieldOK == false)
            {
                damageOnce = true;

                GameObject enemy;

                enemy = other.gameObject.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.gameObject;

                player = null;
                enemyTarget = null;
                aimTarget = null;

                player = enemy;
                enemyTarget = enemy.transform;
                aimTarget = enemyTarget;

                anim.SetTrigger("Damage");
                GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(this.transform.position, this.transform.position, friendAP - enemyDP, other, null);
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
    
    }

    /// <summary>
    /// SwordP particle hits deal the full difference when the unit is not shielding. They destroy
    /// the particle system's parent object and reopen the latch after 0.2 s. While shieldOK is true
    /// they are ignored.
    /// </summary>
    void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag == "SwordP" && damageOnce == false && shieldOK == false)
        {
            damageOnce = true;
            anim.CrossFade("damage_A", 0.2f);
            GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(this.transform.position, this.transform.position, playerAP - enemyDP, null, null);
            Destroy(other.gameObject.transform.parent.gameObject);
            Invoke("DamageDelay", 0.2f);
        }
    }

    /// <summary>
    /// Same reset as DamageDelay, but for direct calls rather than Invoke.
    /// </summary>
    public void DamageOff()
    {
        damageOnce = false;
    }

    public void DamageDelay()
    {
        damageOnce = false;
    }

    public void DodgeB()
    {
        
    }

    /// <summary>
    /// Returns null for Juggernaut, Troll and KnightEnemy2, because Start gives them no shield.
    /// </summary>
    public BoxCollider ShieldB()
    {
        return shieldB;
    }

    public void DodgeP()
    {
        
    }

    public void DashS()
    {
        
    }

    /// <summary>
    /// other must carry a TrailCollider. The blocked branch also reads the transform of the object
    /// Rooter returns. A blocked hit deals half of playerAP with no defence subtracted, so 10 gives
    /// 5, and it retargets the attacker through both player and enemyTarget. An unblocked hit deals
    /// full playerAP, or 0 while healSwordOn is set, and changes only player. Both branches reopen
    /// the latch after 0.1 s.
    /// </summary>
    public void EnemyHit2(Vector3 other2, GameObject other)
    {
        if (damageOnce == false && shieldOK == true)
        {
            damageOnce = true;

            player = null;
            enemyTarget = null;

            TrailCollider trail = other.gameObject.GetComponent<TrailCollider>();
            player = trail.Rooter();
            trail.Off();

            enemyTarget = player.transform;

            // bloodPos must be assigned in the Inspector; both branches place the effect and
            // damage there.
            GameObject ef = Instantiate(bladeEffect, bloodPos.transform.position, this.transform.rotation);

            GetComponent<EnemyAI.EnemyHealth>().TakeDamage(other.gameObject.transform.position, bloodPos.transform.position, playerAP / 2.0f, other.gameObject.GetComponent<MeshCollider>(), null);
            Destroy(ef, 0.8f);
            anim.CrossFade("SDamage", 0.1f);
            audioSource.PlayOneShot(blockSound);
            Invoke("DamageDelay", 0.1f);
        }
        else if(damageOnce == false && shieldOK == false)
        {
            damageOnce = true;
          
            EnemyAI.EnemyHealth health = GetComponent<EnemyAI.EnemyHealth>();

            if (healSwordOn == false)
            {
                health.TakeDamage(bloodPos.transform.position, bloodPos.transform.position, playerAP, other.gameObject.GetComponent<MeshCollider>(), null);
            }
            else
            {
                health.TakeDamage(bloodPos.transform.position, bloodPos.transform.position, 0, other.gameObject.GetComponent<MeshCollider>(), null);
            }

            // Trolls skip the damage_A crossfade but still take the damage.
            if (gameObject.name != "Troll(Clone)")
            {
                anim.CrossFade("damage_A", 0.1f);
            }

            TrailCollider trail = other.gameObject.GetComponent<TrailCollider>();
            player = trail.Rooter();
            trail.Off();

            Invoke("DamageDelay", 0.1f);

            return;
        }
    }

    public void Eff()
	{

		
	}
}
