/*
 * Drives one melee fighter, an Enemy or a Friend by its tag, that moves on a NavMeshAgent and uses
 * a CharacterController only to fall back to the ground. Start finds the sword and shield
 * colliders by bone path for each known prefab name. Update then reads game-start and attack
 * state, picks a target among the Player, Friend, Enemy and Dummy objects, and either paths toward
 * it or calls UpdateAttack at close range. UpdateAttack rolls random numbers to start a swing,
 * block, dodge, side-step or lunge, and each of these is held by a bool flag that an Invoke timer
 * or an outside call clears. Public methods switch colliders, sounds and flags for outside
 * callers, OnTriggerEnter turns sword hits into damage on EnemyAI.EnemyHealth, and the SearchEnemy
 * coroutines choose targets that expire after 10 or 20 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// The action flags fireOK, shieldOK, dodgeOK, dodgeLOK, dodgeROK, foward, rightWalk and leftWalk
/// gate each other. Most branches in UpdateAttack start only when the competing flags are false, so
/// one running action blocks the others until its timer or reset method clears its flag.
/// </summary>
public class EnemyA1 : MonoBehaviour {

	private NavMeshAgent navMeshAgent;
	/// <summary>
	/// UpdateFollow writes walkSpeed, runSpeed and sprintSpeed to navMeshAgent.speed according to
	/// the distance band. runSpeed is also set by UpdateAIStates when there is no target, and by
	/// the back-off step in UpdateAttack.
	/// </summary>
	[SerializeField] private float walkSpeed = 1f;
	[SerializeField] private float walkStepLength = 1.5f;
	[SerializeField] private float runSpeed = 3f;
	[SerializeField] private float runStepLength = 1.2f;
	[SerializeField] private float sprintSpeed = 5f;
	[SerializeField] private float sprintStepLength = 1f;
	[SerializeField] private float stepInterval = 5f;
	/// <summary>
	/// This is a Slerp factor per second. Each frame turns Time.deltaTime*rotateSpeed of the way
	/// toward the target, for example 5/60, about 0.083, at 60 frames per second.
	/// </summary>
	[SerializeField] private float rotateSpeed = 5f;
	[SerializeField] private bool canCrouch = true;
	[SerializeField] private float crouchSpeed = 1.5f;
	[SerializeField] private float crouchStepLength = 2f;
	[SerializeField] private float changePositionDelay = 3f;
	/// <summary>
	/// UpdateFollow assigns this to the agent's stoppingDistance each time it runs.
	/// </summary>
	[SerializeField] private float stoppingFollowDistance = 3f;
	/// <summary>
	/// These are the upper bounds of the speed bands in UpdateFollow, checked in order: up to 5
	/// walk, up to 7 run, up to 11 sprint. Beyond 11 the agent keeps whatever speed it had.
	/// </summary>
	[SerializeField] private float followWalkDistance = 5f;
	[SerializeField] private float followRunDistance = 7f;
	[SerializeField] private float followSprintDistance = 11f;
	/// <summary>
	/// Update overwrites both values with 3 and 0 every frame, so Inspector values for them do not
	/// last past the first frame.
	/// </summary>
	[SerializeField] private float maxShoothingDistance = 10f;
	[SerializeField] private float minShoothingDistance = 3f;
	private AudioSource audioSource;
	private Animator anim;
	/// <summary>
	/// This is the Transform the fighter turns toward and paths to. It is usually kept equal to
	/// aimTarget, and Update clears it when it points at this fighter itself.
	/// </summary>
	private Transform enemyTarget;
	/// <summary>
	/// This holds the GameObject currently chosen as the target. Depending on which code chose it,
	/// it can be the Player, a Friend or an Enemy.
	/// </summary>
	private GameObject player;
	public AudioClip walkSound;
	public AudioClip swordSwingSound;
	/// <summary>
	/// This is true from the start of a Fire, Combo or Combo2 until AttackDelay or FireDelay clears
	/// it. While it is set, Update keeps the agent stopped.
	/// </summary>
	private bool fireOK;
	public AudioClip blockSound;
	public AudioClip kickSound;
	public GameObject smokeEffect;
	public AudioClip footSound;
	public GameObject bladeEffect;
	/// <summary>
	/// This is the distance to enemyTarget, refreshed by UpdateFollow and UpdateAttack. The back
	/// dodge, the lunge and the ElephantGod table test it.
	/// </summary>
	private float distance;
	private bool shieldOK;
	private bool backMove;
	private GameObject gameManager;
	private GameManager manager;
	public AudioClip dodgeSound;
	private float damageTime;
	public GameObject damageNumber1;
	public GameObject damageNumber2;
	private bool lockOn;
	public GameObject trailColliderE;
	/// <summary>
	/// Update resets this to 15 every frame, so OnTriggerEnter always computes damage from 15.
	/// </summary>
	private float playerAP;
	private float playerDP;
	private float maxHP;
	private bool walkOK;
	private bool firstAttack;
	/// <summary>
	/// This holds the trail collider instance. Update retags it each frame to BSword for an Enemy
	/// or SwordF for a Friend, so the tag follows the owner's side.
	/// </summary>
	private GameObject swordSource;
	/// <summary>
	/// After one hit registers, this blocks further trigger hits. DamageOff clears it, and
	/// DamageDelay clears it 0.15 s after a blocked punch.
	/// </summary>
	private bool damageOnce;
	private GameObject sword;
	private GameObject shield;
	private BoxCollider swordB;
	private GameObject sword2;
	private BoxCollider swordB2;
	private BoxCollider shieldB;
	/// <summary>
	/// This is the downward speed in units per second used while the fighter is not grounded.
	/// </summary>
	private float gravity = 1000.0f;
	private bool deathOnce;
	private bool gameBegin;
	private bool deathOK;
	private bool breakOn;
	private bool dodgeOK;
	/// <summary>
	/// This is the running shortest distance in SearchEnemy and SearchEnemy3. A value of 0 means no
	/// candidate yet, so the first one seen is always taken.
	/// </summary>
	private float nearDis = 0f;
	private float tmpDis;
	private Transform aimTarget;
	private Vector3 mov;
	private float attackPoint2;
	private bool gameOver;
	private Transform aimTarget2;
	private Transform enemyTarget2;
	/// <summary>
	/// While either side-step flag is set, Update steers to rightPos or leftPos and returns before
	/// any targeting. RightEnd or LeftEnd clears the flag 2 seconds later.
	/// </summary>
	private bool rightWalk;
	private bool leftWalk;
	private Vector3 rightPos;
	private Vector3 leftPos;
	/// <summary>
	/// This is the lunge flag. While it is set, Update pushes the fighter forward each frame.
	/// </summary>
	private bool foward;
	private CharacterController chara;
	/// <summary>
	/// For an Enemy this tells whether the Player is attacking, read from PlayerAction. For a
	/// Friend it tells whether its target's EnemyA reports FireOK. The reactive block and dodge
	/// rolls in UpdateAttack require it.
	/// </summary>
	private bool attackOK;
	private bool dodgeLOK;
	private bool dodgeROK;
	private SphereCollider footB;
	private bool killOnce;
	private GameObject actor;
	/// <summary>
	/// This is mostly the distance to the Player-tagged object. The enemy range bands in Update and
	/// the close-range test in UpdateAttack read it even when the chosen target is a Friend.
	/// </summary>
	private float playerDistance;
	private GameObject friend;
	private float friendDistance;
	private Transform friendTransform;
	private float realDamage;
	private float enemyAttackPoint;
	/// <summary>
	/// OnTriggerEnter subtracts this from playerAP. Nothing in this class assigns it, so it stays
	/// at its default of 0.
	/// </summary>
	private float enemyDP;
	/// <summary>
	/// Start rolls this once as an int from 0 to 4, since the int overload of Random.Range excludes
	/// the upper bound.
	/// </summary>
	private int weakNumber;
	private GameObject damagePosition;
	/// <summary>
	/// These are the child points P1 to P4 on the sword, handed to the trail collider when it is
	/// created.
	/// </summary>
	private GameObject pos1;
	private GameObject pos2;
	private GameObject pos3;
	private GameObject pos4;
	private TrailColliderE trailE;
    private bool hitDetect;
    /// <summary>
    /// Only Targeting and TargetOff write this flag, and ThisTarget reads it.
    /// </summary>
    private bool targetEnemy;
    private Vector3 dia;
    private float diz;
    /// <summary>
    /// Start looks up the components, then finds the sword and shield colliders by bone path for
    /// the Friend tag and for four prefab clone names. It disables each collider so no hit
    /// registers until BoxOn, BoxOn2 or SBoxOn turns it on. For a name that is not listed, sword,
    /// shield and pos1 to pos4 stay null; BoxOn, BoxOff, SBoxOn and SBoxOff check for null before
    /// use.
    /// </summary>
    protected virtual void Start () {
        damagePosition=GameObject.FindGameObjectWithTag("MainCamera").transform.Find("Cube").gameObject;
        weakNumber=Random.Range(0,5);
        chara=GetComponent<CharacterController>();
        gameManager=GameObject.Find("GameManager");
	    manager=gameManager.GetComponent<GameManager>();
		anim = GetComponent<Animator>();
		navMeshAgent = GetComponent<NavMeshAgent>();
		audioSource = GetComponent<AudioSource>();
        // A Friend gets only a sword collider here, with no P1 to P4 points and no shield.
        if(gameObject.tag=="Friend") {
            sword=transform.Find("root/pelvis/spine_01/spine_02/spine_03/clavicle_r/upperarm_r/lowerarm_r/hand_r/weapon_hand_r/Sword").gameObject;
            swordB=sword.GetComponent<BoxCollider>();
            swordB.enabled=false;
        }

        if(gameObject.name=="KnightEnemy(Clone)") {
            sword=transform.Find("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.r/arm_stretch.r/forearm_stretch.r/hand.r/Sword").gameObject;
            swordB=sword.GetComponent<BoxCollider>();
            swordB.enabled=false;
            pos1=sword.transform.Find("P1").gameObject;
            pos2=sword.transform.Find("P2").gameObject;
            pos3=sword.transform.Find("P3").gameObject;
            pos4=sword.transform.Find("P4").gameObject;
            shield=transform.Find("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.l/arm_stretch.l/forearm_stretch.l/hand.l/Shield").gameObject;
            shieldB=shield.GetComponent<BoxCollider>();
            shieldB.enabled=false;
        }

        // This model holds a second sword in the left hand instead of a shield, and BoxOn2 and
        // BoxOff2 switch it.
        if(gameObject.name=="KnightEnemy2(Clone)") {
            sword=transform.Find("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.r/arm_stretch.r/forearm_stretch.r/hand.r/Sword").gameObject;
            swordB=sword.GetComponent<BoxCollider>();
            swordB.enabled=false;
            pos1=sword.transform.Find("P1").gameObject;
            pos2=sword.transform.Find("P2").gameObject;
            pos3=sword.transform.Find("P3").gameObject;
            pos4=sword.transform.Find("P4").gameObject;
            sword2=transform.Find("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.l/arm_stretch.l/forearm_stretch.l/hand.l/Sword").gameObject;
            swordB2=sword2.GetComponent<BoxCollider>();
            swordB2.enabled=false;
        }

        if(gameObject.name=="Draugr(Clone)") {
            sword=transform.Find("Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand/weapon").gameObject;
            swordB=sword.GetComponent<BoxCollider>();
            swordB.enabled=false;
            pos1=sword.transform.Find("P1").gameObject;
            pos2=sword.transform.Find("P2").gameObject;
            pos3=sword.transform.Find("P3").gameObject;
            pos4=sword.transform.Find("P4").gameObject;
            shield=transform.Find("Hips/Spine/Spine1/Spine2/LeftShoulder/LeftArm/LeftForeArm/LeftHand/Shield").gameObject;
            shieldB=shield.GetComponent<BoxCollider>();
            shieldB.enabled=false;
        }

        // For this model the shield collider is read from the left hand bone itself rather than
        // from a Shield child.
        if (gameObject.name=="CursedPriest(Clone)"){
            sword=transform.Find("Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand/Sword/Sword").gameObject;
            swordB=sword.GetComponent<BoxCollider>();
            swordB.enabled=false;
            pos1=sword.transform.Find("P1").gameObject;
            pos2=sword.transform.Find("P2").gameObject;
            pos3=sword.transform.Find("P3").gameObject;
            pos4=sword.transform.Find("P4").gameObject;
            shield=transform.Find("Hips/Spine/Spine1/Spine2/LeftShoulder/LeftArm/LeftForeArm/LeftHand").gameObject;
            shieldB=shield.GetComponent<BoxCollider>();
            shieldB.enabled=false;
        }
    }

    public void DodgeS () {
        
    }
    /// <summary>
    /// Each frame runs these steps in order: ground snap, state reads, side-step handling, target
    /// choice and movement done separately for Enemy and Friend, then turning, agent stop or
    /// resume, lunge movement and sword shutdown on death. The game-start and side-step returns
    /// come after the state reads, so attackOK, lockOn and the trail tag still refresh on those
    /// frames.
    /// </summary>
    private void Update () {

        if(!chara.isGrounded) {
            //變回地面
            mov=Vector3.zero;
            // Move receives 1000*Time.deltaTime straight down, about 16.7 units per frame at 60
            // frames per second. mov is zeroed first so no sideways part carries over.
            mov.y-=gravity;
            chara.Move(mov*Time.deltaTime);
            
        }
        if(chara.isGrounded) {
            navMeshAgent.enabled=true;
        }

        gameBegin=manager.GameStart();

        // Because this is reset every frame, any outside change to playerAP lasts only until the
        // next Update.
        playerAP=15;
        if(gameObject.tag=="Enemy") {
            GameObject actor1=GameObject.FindGameObjectWithTag("Player");
            // When the Player object is named Boar it is skipped, so attackOK and lockOn keep
            // their last values while that object holds the Player tag.
            if(actor1!=null&&actor1.name!="Boar") {
                
                PlayerAction action1=actor1.GetComponent<PlayerAction>();
                attackOK=action1.AttackOK();
                lockOn=action1.LockStatus();
                // Lock-on switches the CharacterController off. Update never switches it back on;
                // CharaDelay is the method here that re-enables it.
                if(lockOn) {
                    chara.enabled=false;
                }
                
            }
             
        }
        // A Friend copies whether its current target is mid-swing. Its reactive blocks and dodges
        // in UpdateAttack then follow that target's attacks.
        if(gameObject.tag=="Friend") {
            if(player!=null) {
                EnemyA enemy=player.GetComponent<EnemyA>();
                if(enemy!=null) {
                    attackOK=enemy.FireOK();
                }
            }
        }

        if(swordSource!=null) {
            if(gameObject.tag=="Enemy") {
                swordSource.tag="BSword";
            }
            if(gameObject.tag=="Friend") {
                swordSource.tag="SwordF";
            }
            
        }

        //敵人的HP系統
        EnemyAI.EnemyHealth enemyHealth=GetComponent<EnemyAI.EnemyHealth>();
        killOnce=enemyHealth.KillOnce();

        playerDP=GameManager.currentDefensePoint;

        killOnce=enemyHealth.KillOnce();

        // Only non-Friends wait for GameManager.GameStart. A Friend moves and picks targets before
        // the game starts.
        if(gameObject.tag!="Friend") {
            if (gameBegin==false) {
            return;
            }
        }

        if(navMeshAgent.isOnNavMesh) {
            // While pathing sideways, both side-step branches keep facing the target with LookAt.
            // The IsInvoking check starts the 2-second end timer once per side-step instead of
            // restarting it every frame.
            if(rightWalk) {
                    navMeshAgent.SetDestination(rightPos);
                    if(player!=null) {
                        transform.LookAt(player.transform);
                    }
                    anim.SetBool("Right",true);
                    if(!IsInvoking("RightEnd")) Invoke("RightEnd",2.0f);
            }
            if(leftWalk) {
                    navMeshAgent.SetDestination(leftPos);
                    if(player!=null) {
                        transform.LookAt(player.transform);
                    }
                    anim.SetBool("Left",true);
                    if(!IsInvoking("LeftEnd")) Invoke("LeftEnd",2.0f);
            }
        }
        //第一時間用左右閃系統(避免打中和被攻擊受傷)
        if(rightWalk||leftWalk) {
            return;
        }

        // FindGameObjectWithTag returns one object. With several Friends, only the one it returns
        // counts as friend this frame.
        actor=GameObject.FindGameObjectWithTag("Player");
        if(actor!=null) {
            playerDistance=Vector3.Distance(actor.transform.position,transform.position);
        }

        friend=GameObject.FindGameObjectWithTag("Friend");
        if(friend!=null) {
            friendTransform=friend.transform;
        }

        // An enemy with no valid target and no dummy target rolls a new one, replacing the roll
        // still running. SearchEnemy2 clears its choice after 20 seconds, which forces a new roll then.
        if((enemyTarget==null&&gameObject.tag=="Enemy"&&enemyTarget2==null) || (aimTarget==null&&gameObject.tag=="Enemy"&&enemyTarget2==null) || (player==null&&gameObject.tag=="Enemy"&&enemyTarget2==null)) {
            StopCoroutine("SearchEnemy2");
            StartCoroutine("SearchEnemy2");
        }

        // A Friend with no target restarts SearchEnemy3 every frame until a roll sets player.
        if(gameObject.tag=="Friend") {
            if(player==null) {
                StopCoroutine("SearchEnemy3");
                StartCoroutine("SearchEnemy3");
            }
        }
        
        //敵人追蹤 但如果旁邊有友軍會先打友軍而不是打玩家(主角technical)
        if(gameObject.tag=="Enemy") {
            // If the current target is Friend-tagged and friend is within 10 units, the target
            // switches to friend. That is the first Friend found, which may not be the Friend
            // being fought.
            if(player!=null&&friend!=null) {
                friendDistance=Vector3.Distance(friend.transform.position,transform.position);
                if(player.tag=="Friend"&&friendDistance<10) {
                    aimTarget=friendTransform;
                    enemyTarget=aimTarget;
                    navMeshAgent.SetDestination(enemyTarget.position);
                }
            }
        }
        
        // In the Enemy targeting below, the assignments run in order and a later one overrides an
        // earlier one. Example with friend at 15 and the Player at 8: the first check targets
        // friend because it is under 20, then the Player is nearer and under 10, so the Player
        // wins. With no friend present, the Player is taken only between 1.8 and 10 units.
        if(player!=null&&navMeshAgent.enabled&&gameObject.tag!="Friend") {
            if(navMeshAgent.isOnNavMesh) {
                if(friend!=null) {
                    friendDistance=Vector3.Distance(friend.transform.position,transform.position);
                    if(friendDistance<20) {
                    aimTarget2=null;
                    enemyTarget2=null;
                    player=friend;
                    aimTarget=friendTransform;
                    enemyTarget=aimTarget;
                    navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }

                dia=player.transform.position-transform.position;
                diz=Vector3.SqrMagnitude(dia);
                if(actor!=null) {
                    playerDistance=Vector3.Distance(actor.transform.position,transform.position);
                }
                if(friend==null&&playerDistance<10&&playerDistance>1.8f) {
                    aimTarget2=null;
                    enemyTarget2=null;
                    player=actor;
                    aimTarget=player.transform;
                    enemyTarget=aimTarget;
                    navMeshAgent.SetDestination(enemyTarget.position);
                }

                // When the Player and friend are at exactly equal distances, neither branch below
                // changes the target.
                if(friend!=null) {
                    if(actor!=null&&playerDistance<friendDistance&&playerDistance<10) {
                        aimTarget2=null;
                        enemyTarget2=null;
                        player=actor;
                        aimTarget=player.transform;
                        enemyTarget=aimTarget;
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }

                    if(playerDistance>friendDistance&&friendDistance<10) {
                        aimTarget2=null;
                        enemyTarget2=null;
                        player=friend;
                        aimTarget=player.transform;
                        enemyTarget=aimTarget;
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }


                // These are range bands on playerDistance: up to 1.8 attack, between 1.8 and 10
                // chase the chosen target, 10 or more drop the target and wander to a Dummy.
                if(playerDistance<=1.8f) {
                    UpdateAttack();
                    anim.SetBool("Walk",false);
                }
                else if(playerDistance>1.8f&&player!=null&&playerDistance<10) {
                    aimTarget=player.transform;
                    enemyTarget=aimTarget;
                    navMeshAgent.enabled=true;
                    anim.SetBool("Walk",true);
                    navMeshAgent.SetDestination(enemyTarget.position);
                    
                }
                else if(playerDistance>=10) {
                    aimTarget=null;
                    enemyTarget=null;
                    // A new SearchEnemy starts on each such frame while no dummy is held. Once the
                    // enemy comes within 1 unit of the dummy, both dummy fields are cleared, which
                    // lets the next frame search again.
                    if(enemyTarget2==null) {
                        StartCoroutine("SearchEnemy");
                    }
                    enemyTarget2=aimTarget2;
                    navMeshAgent.enabled=true;
                    anim.SetBool("Walk",true);
                    if(enemyTarget2!=null) {
                        navMeshAgent.SetDestination(enemyTarget2.position);
                        if(Vector3.Distance(this.transform.position, enemyTarget2.position)<1) {
                            aimTarget2=null;
                            enemyTarget2=null;
                        }
                    }
                }

            }
        }

        // Friend targeting works in two cases. When the target is not the Player, the Friend
        // chases it while measuring its own distance to the Player: it drops the target at 20 or
        // more units and switches to the Player within 8. When the target is the Player, it
        // follows the Player but scans the Enemy objects for one to switch to.
        if(player!=null&&gameObject.tag=="Friend") {
            
            if(player!=null) {
                
                playerDistance=Vector3.Distance(player.transform.position,transform.position);
                if(player!=null&&playerDistance<200) {
                    transform.LookAt(enemyTarget.position);
                    if(navMeshAgent.isOnNavMesh&&enemyTarget!=null) {
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }
            }
            if(player!=actor&&actor!=null) {
                playerDistance=Vector3.Distance(actor.transform.position,transform.position);
                // Within 3 units of the Player the Friend stands. Beyond that it walks toward its
                // target.
                if(playerDistance<=3f) {
                    anim.SetBool("Walk",false);
                }
                else if(playerDistance>3f&&enemyTarget!=null) {
                    anim.SetBool("Walk",true);
                    transform.LookAt(enemyTarget.position);
                    if(navMeshAgent.isOnNavMesh&&enemyTarget!=null) {
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }
                 
                if(playerDistance<20f&&playerDistance>3&&enemyTarget!=null) {
                    transform.LookAt(enemyTarget.position);
                    anim.SetBool("Walk",true);
                    if(navMeshAgent.isOnNavMesh&&enemyTarget!=null) {
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }
                else if(playerDistance>=20f) {
                    player=null;
                    aimTarget=null;
                    enemyTarget=null;

                    StartCoroutine("SearchEnemy3");
                    
                }
                
                // This runs after the range bands, so a Player within 8 units overrides a target
                // picked just above in the same frame.
                GameObject actor2=GameObject.FindGameObjectWithTag("Player");
                if(actor2!=null&&Vector3.Distance(actor2.transform.position,transform.position)<8f) {
                    player=null;
                    aimTarget=null;
                    enemyTarget=null;
                    player=actor2;
                    aimTarget=player.transform;
                    enemyTarget=aimTarget;
                }

                    
            }

            if(player==actor) {
                
                    
                    playerDistance=Vector3.Distance(player.transform.position,transform.position);
                    // The Friend stops within 8 units of the Player and walks between 6 and 300.
                    // From 6 to 8 both tests pass, and the later SetBool to true wins, so the
                    // Friend keeps walking there.
                    if(playerDistance<=8f) {
                        anim.SetBool("Walk",false);
                    }
                    else if(playerDistance>200) {
                        anim.SetBool("Walk",true);
                    }
                    if(playerDistance<300&&playerDistance>6f) {
                        anim.SetBool("Walk",true);
                        transform.LookAt(enemyTarget.position);
                        if(navMeshAgent.isOnNavMesh&&enemyTarget!=null) {
                            navMeshAgent.SetDestination(enemyTarget.position);
                        }
                    }

                    foreach(GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {

                        float enemyDistance=Vector3.Distance(enemy.transform.position,transform.position);
                        // Because && binds tighter than ||, an enemy qualifies when it is nearer
                        // than the Player or between 0.5 and 100 units away. Each match overwrites
                        // the previous one, so the last qualifying enemy in the returned array
                        // becomes the target, not the nearest.
                        if((enemyDistance<playerDistance)||enemyDistance>0.5f&&enemyDistance<100) {
                            player=enemy;
                            aimTarget=enemy.transform;
                            enemyTarget=aimTarget;
                        }
                        
                    }

            }

        }

        maxShoothingDistance=3f;
        minShoothingDistance=0f;

        

        if(enemyTarget!=null) {
            // This smooth turn runs every frame in addition to the LookAt calls above, which snap
            // straight to the target.
            Quaternion targetRotation=Quaternion.LookRotation(enemyTarget.position-transform.position);
            transform.rotation=Quaternion.Slerp(transform.rotation,targetRotation,Time.deltaTime*rotateSpeed);
        }
        if(enemyTarget==gameObject.transform) {
            enemyTarget=null;
        }

        // While swinging or blocking, the agent is held still. Otherwise it resumes, but only when
        // it is on the NavMesh.
        if(navMeshAgent.enabled) {
            if(fireOK||shieldOK) {
                navMeshAgent.isStopped=true;
                anim.SetBool("Walk",false);
            }
            else if(navMeshAgent.isOnNavMesh) {
                navMeshAgent.isStopped=false;
            }
        }

        if(foward) {
            // This moves a fixed 0.06 units per frame, not scaled by Time.deltaTime. FowardDelay
            // clears the flag after 0.4 s, which is about 24 frames, or 1.44 units, at 60 frames
            // per second.
            transform.position=transform.position+transform.forward*0.06f;
        }

        // A dead fighter that was blocking has its sword colliders switched off here.
        if(killOnce) {
            if(shieldOK) {
                swordB.enabled=false;
                if(sword2!=null) {
                    swordB2.enabled=false;
                }
            }
        }
    }

    

    public void Slash3 () {

    }

    

    /// <summary>
    /// This re-enables the CharacterController that Update switches off during lock-on.
    /// </summary>
    private void CharaDelay () {
        chara.enabled=true;
    }

    /// <summary>
    /// targetEnemy is only a flag for outside callers: Targeting sets it, TargetOff clears it, and
    /// ThisTarget reports it.
    /// </summary>
    public void Targeting () {
        targetEnemy=true;
    }

    public void TargetOff () {
        targetEnemy=false;
    }

    public bool ThisTarget () {
        return targetEnemy;
    }
    public void AnimE () {
        
    }
    protected virtual void FixedUpdate () {
    
	}

    public void Slash1 () {

    }

    public void StaminaMinus () {

    }

    /// <summary>
    /// RightEnd and LeftEnd each clear both animator bools, so ending one side-step also resets the
    /// other's animation. Each one clears only its own walk flag.
    /// </summary>
    private void RightEnd () {
        anim.SetBool("Right",false);
        anim.SetBool("Left",false);
        rightWalk=false;
    }
    private void LeftEnd () {
        anim.SetBool("Left",false);
        anim.SetBool("Right",false);
        leftWalk=false;
    }

    public void BlockAnim () {
        anim.SetTrigger("Block");
    }

    /// <summary>
    /// Returns fireOK; Attack returns the same value.
    /// </summary>
    public bool FireOK () {
        return fireOK;
    }

    
    public bool ShieldOK () {
        return this.shieldOK;
    }
    public void SwordP () {
        audioSource.PlayOneShot(swordSwingSound);
    }
    public void FootP () {
    }
    public void FootL () {
    }
    public void FootR () {
    }
    public void FootS () {

    }
    /// <summary>
    /// Only models given a shield in Start have shieldB, so for the others SBoxOff and SBoxOn do
    /// nothing.
    /// </summary>
    public void SBoxOff () {
        if(shieldB!=null) {
            shieldB.enabled=false;
        }
    }
    public void SBoxOn () {
        if(shieldB!=null) {
            shieldB.enabled=true;
        }
        
    }

    /// <summary>
    /// This turns off both the trail collider, through TrailColliderE.SetSwordCollider, and the
    /// sword box. The trail part runs only after the first attack has created swordSource.
    /// </summary>
    public void BoxOff () {
        if(swordB!=null) {
            if(swordSource!=null) {
                trailE.SetSwordCollider(false);
            }
            swordB.enabled=false;
        }   
    }
    /// <summary>
    /// Ends a swing. Clearing fireOK lets UpdateAttack roll a new Fire or Combo and lets Update
    /// move the agent again; then both swords are switched off.
    /// </summary>
    public void AttackDelay () {
        fireOK=false;
        BoxOff();
        BoxOff2();
    }

    /// <summary>
    /// The trail collider is its own scene object rather than a child, so it is destroyed here
    /// together with the fighter being disabled.
    /// </summary>
    private void OnDisable () {
        Destroy(swordSource);
    }
    public void BoxOn () {
        if(swordB!=null) {
            if(swordSource!=null) {
                trailE.SetSwordCollider(true);
            }
            swordB.enabled=true;
        }
    }

    /// <summary>
    /// Only KnightEnemy2 sets sword2, so on other models this does nothing; BoxOff2 mirrors it.
    /// </summary>
    public void BoxOn2 () {
        if(sword2!=null) {
            swordB2.enabled=true;
        }

    }

    public void ThrowOff () {

    }
    public void DodgeDelay2 () {
    
    }
    public void DodgeDelay3 () {
    
    }

    public void DodgeDelay4 () {
    
    }

    public void Slide () {

    }

    public void BoxOnB () {

    }

    public void BoxOn2B () {

    }

    public void BoxOffB () {

    }

    public void BoxOff2B () {

    }
    public void BoxOff2 () {
        if(sword2!=null) {
            swordB2.enabled=false;
        }

    }
    public void DodgeP () {
        
    }

    public void Land () {
        
    }

    

    /// <summary>
    /// Clears shieldOK, as ShieldE does; this private one can be started by name through Invoke.
    /// </summary>
    private void ShieldDelay () {
        shieldOK=false;
    }
    public void FootBOff () {
        footB.enabled=false;
    }
    public void FootBOn () {
        footB.enabled=true;
    }

    /// <summary>
    /// Picks the nearest dummy. With a 29 in 30 chance and at least one Dummy present, it walks the
    /// Dummy list keeping the smallest distance, holds that dummy in aimTarget2 and enemyTarget2
    /// for 10 seconds, then clears both. Example with dummies at 6 and 4 units: the first sets
    /// nearDis to 6, and the second replaces it with 4.
    /// </summary>
    IEnumerator SearchEnemy () {
        int chance=Random.Range(0,30);
        if(chance!=0) {

            if(GameObject.FindGameObjectsWithTag("Dummy").Length>0) {
                nearDis=0;
                foreach(GameObject dummy in GameObject.FindGameObjectsWithTag("Dummy")) {
                    if(dummy!=null) {
                        tmpDis=Vector3.Distance(dummy.transform.position,transform.position);
                    }
                    
                    if (nearDis==0 || nearDis>tmpDis)
                    {
                        nearDis = tmpDis;
                        aimTarget2 = dummy.transform;
                        enemyTarget2=aimTarget2;
                    }
                }
                yield return new WaitForSeconds(10f);
                aimTarget2=null;
                enemyTarget2=null;
            }
        }
    }

    /// <summary>
    /// Picks a random target for an Enemy. A roll of 0 (1 in 10) takes the Player if one is
    /// present; 1 to 9 takes friend, the first Friend found. If friend is null, player becomes null
    /// and aimTarget keeps its old value. After 20 seconds all three target fields are cleared.
    /// </summary>
    IEnumerator SearchEnemy2 () {
        int chance=Random.Range(0,10);
        if(chance==0&&actor!=null) {
            player=actor;
            aimTarget=player.transform;
            enemyTarget=aimTarget;
        }
        if(chance!=0) {
            player=friend;
            if(friend!=null) {
                aimTarget=player.transform;
            }
            
            enemyTarget=aimTarget;
        }
        


        yield return new WaitForSeconds(20f);
        player=null;
        aimTarget=null;
        enemyTarget=null;
    }

    /// <summary>
    /// Picks a target for a Friend. With a roll of 0 to 6 (7 in 10) and Enemies present, it scans
    /// for the nearest Enemy, but takes the Player whenever the Player is nearer than the enemy
    /// just taken. Otherwise (3 in 10) it takes the Player. Example with enemies at 5 then 3 and
    /// the Player at 4: the first enemy yields the Player, the second at 3 beats nearDis 5, and 4
    /// is not under 3, so that enemy wins.
    /// </summary>
    IEnumerator SearchEnemy3 () {

        int enemyCount=GameObject.FindGameObjectsWithTag("Enemy").Length;
        int chance=Random.Range(0,10);
        if(chance<7) {
            if(enemyCount>0) {
                nearDis=0;
                foreach(GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
                    tmpDis=Vector3.Distance(enemy.transform.position,transform.position);
                    if(actor!=null) {
                        playerDistance=Vector3.Distance(actor.transform.position,transform.position);
                    }
                    if (nearDis==0 || nearDis>tmpDis)
                    {
                        nearDis = tmpDis;
                        player=enemy;
                        aimTarget=player.transform;
                        enemyTarget=aimTarget;

                        if(actor!=null&&playerDistance<tmpDis) {
                            player=actor;
                            aimTarget=player.transform;
                            enemyTarget=aimTarget;
                        }
                    }
                }
            }
        }
        else if(actor!=null) {
            player=actor;
            aimTarget=player.transform;
            enemyTarget=aimTarget;
        }
        

        yield return new WaitForSeconds(20f);
        player=null;
        aimTarget=null;
        enemyTarget=null;
    }

    //攻擊行為(AI)
	protected virtual void UpdateAIStates () {
        if(killOnce) {
            anim.SetTrigger("Death");
        }
        else if (enemyTarget != null&&backMove==false) {
			UpdateFollow();
		}
		else if (enemyTarget == null) {
			navMeshAgent.speed=runSpeed;
		}
	}

    //追蹤玩家->攻擊
	protected virtual void UpdateFollow () {
        if(killOnce) {
            anim.SetTrigger("Death");
            
        }
        else if(enemyTarget!=null&&backMove==false) {

            if(navMeshAgent.enabled) {
                
                if(deathOK==false) {
                    Quaternion targetRotation=Quaternion.LookRotation(enemyTarget.position-transform.position);
                    transform.rotation=Quaternion.Slerp(transform.rotation,targetRotation,Time.deltaTime*rotateSpeed);
                    distance=Vector3.Distance(transform.position,enemyTarget.position);
                    navMeshAgent.stoppingDistance=stoppingFollowDistance;

                    
                    // Example: at distance 6 the first test fails because 6 is over 5, and the
                    // second holds because 6 is at most 7, so the speed becomes runSpeed, 3.
                    if(distance<=followWalkDistance) {
                        navMeshAgent.speed=walkSpeed;
                    }
                    else if(distance<=followRunDistance) {
                        navMeshAgent.speed=runSpeed;
                    }
                    else if(distance<=followSprintDistance) {
                        navMeshAgent.speed=sprintSpeed;
                    }
                    GameObject actor2=GameObject.FindGameObjectWithTag("Player");
                    if(gameObject.tag=="Friend"&&player==actor2) {
                        
                    }
                    else if(gameObject.tag=="Enemy"&&player.tag=="Dummy") {
                        
                    }
                    else {
                        UpdateAttack();
                    }
                    
                }
            
            }

    
        }
	}

    //進行隨機攻擊(含攻擊、防禦、閃避、起突、左右閃)
    protected virtual void UpdateAttack() {
        if(killOnce) {
                anim.SetTrigger("Death");
        }
        else if(enemyTarget!=null&&leftWalk==false&&rightWalk==false) {
            // Measured here too, as the enemy path calls this without UpdateFollow.
            distance=Vector3.Distance(transform.position,enemyTarget.position);

            //攻擊距離判斷模組
            int attackReady=UnityEngine.Random.Range(0,5);

            //每次100個選擇，假設player距離<2.5
            if(playerDistance<2.5)
            {
                int chance=Random.Range(0,100);
                anim.SetBool("Walk",true);
                if(chance<40&&fireOK==false&&dodgeOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false) {
                    // The trail collider is created once per fighter, on its first attack, and
                    // reused after that. OnDisable destroys it. The ElephantGod has no sword points
                    // and attacks without one.
                    if(firstAttack==false&&gameObject.name!="ElephantGod(Clone)") {
                        firstAttack=true;
                        swordSource=Instantiate(trailColliderE,transform.position,transform.rotation);
                        trailE=swordSource.GetComponent<TrailColliderE>();
                        trailE.SwordPosition(pos1.transform,pos2.transform,pos3.transform,pos4.transform);
                    }
                    navMeshAgent.isStopped=true;
                    anim.SetTrigger("Fire");
                    fireOK=true;
                }
                // The Enemy and Friend shield branches differ only in the tag test, so a fighter
                // with any other tag never blocks from this roll.
                if(gameObject.tag=="Enemy"&&chance>=40&&chance<45&&shieldOK==false&&dodgeOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false) {
                    navMeshAgent.isStopped=true;
                    anim.SetTrigger("Shield");
                    shieldOK=true;
                }
                if(gameObject.tag=="Friend"&&chance>=40&&chance<45&&shieldOK==false&&dodgeOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false) {
                    navMeshAgent.isStopped=true;
                    anim.SetTrigger("Shield");
                    shieldOK=true;
                }

                // distance here is measured to the target, while the outer test uses the distance
                // to the Player.
                if(chance>=45&&chance<55&&dodgeOK==false&&distance<2&&fireOK==false&&shieldOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false) {
                    dodgeOK=true;
                    walkOK=false;
                    anim.SetBool("Walk",false);
                    anim.SetTrigger("Dodge");
                    Invoke("DodgeDelay",0.4f);
                }
                if(chance>=60&&chance<65&&rightWalk==false&&leftWalk==false&&fireOK==false&&shieldOK==false&&dodgeLOK==false&&dodgeOK==false&&dodgeROK==false&&foward==false) {
                    // The side offset is 2 or 3 units, since the int upper bound is excluded.
                    // Example at the origin facing +z: rightPos is (2 or 3, 0, 5), ahead and to
                    // the right.
                    rightPos=transform.position+transform.right*Random.Range(2,4)+transform.forward*5;
                    anim.SetBool("Walk",false);
                    walkOK=false;
                    rightWalk=true;
                }
                if(chance>=65&&chance<70&&leftWalk==false&&rightWalk==false&&fireOK==false&&shieldOK==false&&dodgeLOK==false&&dodgeOK==false&&dodgeROK==false&&foward==false) {
                    leftPos=transform.position-transform.right*Random.Range(2,4)+transform.forward*5;
                    anim.SetBool("Walk",false);
                    walkOK=false;
                    leftWalk=true;
                }

                // The second roll, from 0 to 9, reacts to the target's attack. Values 0 to 5 need
                // attackOK and give Shield, back Dodge, left Dodge, right Dodge, Combo and Combo2.
                // Values 6 to 9 make the fighter stop and stand whatever attackOK is.
                if(chance>=75) {
                    int attack2Chance=Random.Range(0,10);
                    if(gameObject.tag=="Friend"&&attackOK&&attack2Chance==0&&shieldOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&dodgeOK==false&&foward==false) {
                        navMeshAgent.isStopped=true;
                        anim.SetTrigger("Shield");
                        shieldOK=true;
                    }
                    if(gameObject.tag=="Enemy"&&attackOK&&attack2Chance==0&&shieldOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&dodgeOK==false&&foward==false) {
                        navMeshAgent.isStopped=true;
                        anim.SetTrigger("Shield");
                        shieldOK=true;
                    }
                    if(attackOK&&attack2Chance==1&&dodgeOK==false&&shieldOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false) {
                        dodgeOK=true;
                        walkOK=false;
                        anim.SetBool("Walk",false);
                        anim.SetTrigger("Dodge");
                        Invoke("DodgeDelay",0.4f);
                    }
                    // Each dodge flag is cleared by its own timer 0.4 s later: DodgeDelay,
                    // DodgeDelayL or DodgeDelayR.
                    if(attackOK&&attack2Chance==2&&dodgeLOK==false&&shieldOK==false&&fireOK==false&&dodgeROK==false&&dodgeOK==false&&foward==false) {
                        dodgeLOK=true;
                        walkOK=false;
                        anim.SetBool("Walk",false);
                        anim.SetTrigger("DodgeL");
                        Invoke("DodgeDelayL",0.4f);
                    }
                    if(attackOK&&attack2Chance==3&&dodgeROK==false&&shieldOK==false&&fireOK==false&&dodgeLOK==false&&dodgeOK==false&&foward==false) {
                        dodgeROK=true;
                        walkOK=false;
                        anim.SetBool("Walk",false);
                        anim.SetTrigger("DodgeR");
                        Invoke("DodgeDelayR",0.4f);
                    }
                    // Unlike Fire, Combo and Combo2 do not stop the agent here. When this is
                    // called from Update, the stop check later in that frame halts the agent
                    // because fireOK is now set.
                    if(attackOK&&attack2Chance==4&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false&&shieldOK==false&&dodgeOK==false) {
                        if(firstAttack==false&&gameObject.name!="ElephantGod(Clone)") {
                            firstAttack=true;
                            swordSource=Instantiate(trailColliderE,transform.position,transform.rotation);
                            trailE=swordSource.GetComponent<TrailColliderE>();
                            trailE.SwordPosition(pos1.transform,pos2.transform,pos3.transform,pos4.transform);
                        }
                        fireOK=true;
                        anim.SetTrigger("Combo");
                    }

                    if(attackOK&&attack2Chance==5&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false&&shieldOK==false&&dodgeOK==false) {
                        if(firstAttack==false&&gameObject.name!="ElephantGod(Clone)") {
                            firstAttack=true;
                            swordSource=Instantiate(trailColliderE,transform.position,transform.rotation);
                            trailE=swordSource.GetComponent<TrailColliderE>();
                            trailE.SwordPosition(pos1.transform,pos2.transform,pos3.transform,pos4.transform);
                        }
                        fireOK=true;
                        anim.SetTrigger("Combo2");

                    }

                    if(attack2Chance>=6) {
                        navMeshAgent.isStopped=true;
                        walkOK=false;
                        anim.SetBool("Walk",false);
                    }
                }
                Quaternion targetRotation=Quaternion.LookRotation(enemyTarget.position-transform.position);
                transform.rotation=Quaternion.Slerp(transform.rotation,targetRotation,Time.deltaTime*rotateSpeed);
            
                // With no swing, block or dodge running, the fighter backs off toward a point 2
                // units behind it at run speed. This also runs on the frame a side-step is rolled,
                // and Update's side-step code replaces the destination on the next frame.
                if(!shieldOK&&!fireOK&&!dodgeOK) {
                    
                    Vector3 newPos=transform.position-transform.forward*2;
                    anim.SetBool("Walk",true);
                    navMeshAgent.SetDestination(newPos);

                    navMeshAgent.speed=runSpeed;
                }
                
            }

            //random判斷系統
            int attack3Chance=Random.Range(0,450);
            
            if(gameObject.name!="ElephantGod(Clone)") {
                if(attack3Chance<20&&foward==false&&fireOK==false&&shieldOK==false&&distance>2.5f&&distance<10f&&dodgeLOK==false&&dodgeROK==false&&dodgeOK==false) {
                    foward=true;
                    anim.SetTrigger("Foward");
                    Invoke("FowardDelay",0.4f);
                }
            }

            // The ElephantGod uses its own table within 2 units of its target, in addition to the
            // shared block above when playerDistance is under 2.5. In this table the right
            // side-step band is 55 to 59, and the second roll starts at 70 and also needs breakOn
            // to be false.
            if(gameObject.name=="ElephantGod(Clone)") {
                if(distance<=2.0f) {
                    anim.SetBool("Walk",true);

                    
                    int chance=Random.Range(0,100);
                    if(chance<40&&fireOK==false&&dodgeOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false&&shieldOK==false) {
                        if(firstAttack==false&&gameObject.name!="ElephantGod(Clone)") {
                                firstAttack=true;
                                swordSource=Instantiate(trailColliderE,transform.position,transform.rotation);
                                trailE=swordSource.GetComponent<TrailColliderE>();
                                trailE.SwordPosition(pos1.transform,pos2.transform,pos3.transform,pos4.transform);
                        }
                        navMeshAgent.isStopped=true;
                        anim.SetTrigger("Fire");
                        fireOK=true;
                    }
                    if(gameObject.tag=="Enemy"&&chance>=40&&chance<45&&shieldOK==false&&dodgeOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false) {
                        navMeshAgent.isStopped=true;
                        anim.SetTrigger("Shield");
                        shieldOK=true;
                    }

                    if(gameObject.tag=="Friend"&&chance>=40&&chance<45&&shieldOK==false&&dodgeOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false) {
                        navMeshAgent.isStopped=true;
                        anim.SetTrigger("Shield");
                        shieldOK=true;
                    }

                    if(chance>=45&&chance<55&&dodgeOK==false&&distance<2&&fireOK==false&&shieldOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false) {
                        dodgeOK=true;
                        walkOK=false;
                        anim.SetBool("Walk",false);
                        anim.SetTrigger("Dodge");
                        Invoke("DodgeDelay",0.4f);
                    }
                    if(chance>=55&&chance<60&&rightWalk==false&&leftWalk==false&&fireOK==false&&shieldOK==false&&dodgeLOK==false&&dodgeROK==false&&dodgeOK==false&&foward==false) {
                        walkOK=false;
                        rightPos=transform.position+transform.right*Random.Range(2,4)+transform.forward*5;
                        anim.SetBool("Walk",false);
                        rightWalk=true;
                    }
                    if(chance>=65&&chance<70&&leftWalk==false&&rightWalk==false&&fireOK==false&&shieldOK==false&&dodgeLOK==false&&dodgeROK==false&&dodgeOK==false&&foward==false) {
                        walkOK=false;
                        leftPos=transform.position-transform.right*Random.Range(2,4)+transform.forward*5;
                        anim.SetBool("Walk",false);
                        leftWalk=true;
                    }

                    if(chance>=70&&breakOn==false) {
                        int attack2Chance=Random.Range(0,10);
                        
                    
                        if(gameObject.tag=="Friend"&&attackOK&&attack2Chance==0&&shieldOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&dodgeOK==false&&foward==false) {
                            navMeshAgent.isStopped=true;
                            anim.SetTrigger("Shield");
                            shieldOK=true;
                        }
                        if(gameObject.tag=="Enemy"&&attackOK&&attack2Chance==0&&shieldOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&dodgeOK==false&&foward==false) {
                            navMeshAgent.isStopped=true;
                            anim.SetTrigger("Shield");
                            shieldOK=true;
                        }
                        if(attackOK&&attack2Chance==1&&shieldOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&dodgeOK==false&&foward==false) {
                            dodgeOK=true;
                            walkOK=false;
                            anim.SetBool("Walk",false);
                            anim.SetTrigger("Dodge");
                            Invoke("DodgeDelay",0.4f);
                        }
                        if(attackOK&&attack2Chance==2&&shieldOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&dodgeOK==false&&foward==false) {
                            dodgeLOK=true;
                            walkOK=false;
                            anim.SetBool("Walk",false);
                            anim.SetTrigger("DodgeL");
                            Invoke("DodgeDelayL",0.4f);
                            }
                        if(attackOK&&attack2Chance==3&&shieldOK==false&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&dodgeOK==false&&foward==false) {
                            dodgeROK=true;
                            walkOK=false;
                            anim.SetBool("Walk",false);
                            anim.SetTrigger("DodgeR");
                            Invoke("DodgeDelayR",0.4f);
                        }
                        if(attackOK&&attack2Chance==4&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false&&shieldOK==false&&dodgeOK==false) {
                            if(firstAttack==false&&gameObject.name!="ElephantGod(Clone)") {
                                firstAttack=true;
                                swordSource=Instantiate(trailColliderE,transform.position,transform.rotation);
                                trailE=swordSource.GetComponent<TrailColliderE>();
                                trailE.SwordPosition(pos1.transform,pos2.transform,pos3.transform,pos4.transform);
                            }
                            fireOK=true;
                            anim.SetTrigger("Combo");
                        }
                        if(attackOK&&attack2Chance==5&&fireOK==false&&dodgeLOK==false&&dodgeROK==false&&foward==false&&shieldOK==false&&dodgeOK==false) {
                            if(firstAttack==false&&gameObject.name!="ElephantGod(Clone)") {
                                firstAttack=true;
                                swordSource=Instantiate(trailColliderE,transform.position,transform.rotation);
                                trailE=swordSource.GetComponent<TrailColliderE>();
                                trailE.SwordPosition(pos1.transform,pos2.transform,pos3.transform,pos4.transform);
                            }
                            fireOK=true;
                            anim.SetTrigger("Combo2");
                        }
                        if(attack2Chance>=6) {
                            navMeshAgent.isStopped=true;
                            walkOK=false;
                            anim.SetBool("Walk",false);
                        }
                    }
                }
            }
        }
            
        //左右閃+樹木躲避
	}

    /// <summary>
    /// Lets outside callers force a left dodge whatever the other action flags are; only a left
    /// dodge already running blocks it. TreeEscape2 does the same to the right.
    /// </summary>
    public void TreeEscape1 () {
        if(dodgeLOK==false) {
            dodgeLOK=true;
            walkOK=false;
            anim.SetBool("Walk",false);
            anim.SetTrigger("DodgeL");
            Invoke("DodgeDelayL",0.4f);
        }
        
    }

    public void TreeEscape2 () {
        if(dodgeROK==false) {
            dodgeROK=true;
            walkOK=false;
            anim.SetBool("Walk",false);
            anim.SetTrigger("DodgeR");
            Invoke("DodgeDelayR",0.4f);
        }
        
    
    }

    /// <summary>
    /// Ends a block from outside by clearing shieldOK, which lets Update resume the agent.
    /// </summary>
    public void ShieldE () {
        shieldOK=false;
    }

    private void DodgeDelayR () {

        
        dodgeROK=false;
        
    }
    private void DodgeDelayL () {

        dodgeLOK=false;
        
    }

    private void FowardDelay () {
        foward=false;
    }

    public bool Attack () {
        return fireOK;
    }

    private void DodgeDelay () {
        dodgeOK=false;  
    }

    /// <summary>
    /// Clears fireOK but, unlike AttackDelay, leaves the sword colliders as they are.
    /// </summary>
    private void FireDelay () {
        fireOK=false;
    }

    public bool Shield () {
        return shieldOK;
    }

    public void AttackMinus ()
	{
        
        
    }
    public void DefenseMinus () {
        
        
    }
    
    public void AvoidanceMinus1 () {
        
    }
        
    
    public void AvoidanceMinus2 () {
        
    
    }

    public void AvoidanceMinus3 () {

    }

    

    /// <summary>
    /// Only Enemy-tagged fighters take damage here. A SwordP or SwordF hit is either blocked,
    /// sending half of playerAP - enemyDP to TakeDamage2 with a blade effect and block sound, or
    /// open, sending the full amount to TakeDamage. With playerAP 15 and enemyDP 0 that is 7.5
    /// blocked and 15 open.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        // A killed fighter only replays its death trigger and ignores the collider.
        if(killOnce) {
                anim.SetTrigger("Death");
                return;
        }

        if(gameObject.tag=="Enemy") {

            // The blocked check runs before the open one and sets damageOnce, so the open check
            // that follows cannot also fire on the same hit.
            if(other.gameObject.tag=="SwordP"&&damageOnce==false&&shieldOK==true) {
                damageOnce=true;
                shieldOK=false;
                EnemyAI.EnemyHealth enemyHealth=GetComponent<EnemyAI.EnemyHealth>();
                GameObject effect=Instantiate(bladeEffect,other.gameObject.transform.position,transform.rotation);
                Destroy(effect,0.8f);
                enemyHealth.TakeDamage2(transform.position,transform.position,(playerAP-enemyDP)/2,other,null);
                anim.SetTrigger("SDamage");
                
                audioSource.PlayOneShot(blockSound);
            }
            

            if(other.gameObject.tag=="SwordP"&&damageOnce==false&&shieldOK==false) {
                damageOnce=true;
                anim.CrossFade("damage_A", 0.2f);
                EnemyAI.EnemyHealth enemyHealth=GetComponent<EnemyAI.EnemyHealth>();
                enemyHealth.TakeDamage(transform.position,transform.position,playerAP-enemyDP,other,null);

            }

            // For SwordF the block test is whether the shield collider is enabled, not shieldOK. A
            // model without a shield collider always takes the open hit.
            if(other.gameObject.tag=="SwordF"&&damageOnce==false&&shieldB!=null&&shieldB.enabled==true) {   

                damageOnce=true;
                shieldOK=false;
                EnemyAI.EnemyHealth enemyHealth=GetComponent<EnemyAI.EnemyHealth>();
                
                GameObject effect=Instantiate(bladeEffect,other.gameObject.transform.position,transform.rotation);
                Destroy(effect,0.8f);
                enemyHealth.TakeDamage2(transform.position,transform.position,(playerAP-enemyDP)/2,other,null);
                anim.SetTrigger("SDamage");
                audioSource.PlayOneShot(blockSound);
            }

            if(other.gameObject.tag=="SwordF"&&damageOnce==false&&(shieldB==null||shieldB.enabled==false)) {

                damageOnce=true;
                anim.CrossFade("damage_A", 0.2f);
                EnemyAI.EnemyHealth enemyHealth=GetComponent<EnemyAI.EnemyHealth>();
                enemyHealth.TakeDamage(transform.position,transform.position,playerAP-enemyDP,other,null);
                
            }

            
            // A Punch is handled only while shieldOK is set: no damage, only the block reaction,
            // and damageOnce frees itself after 0.15 s. An unblocked Punch does nothing here.
            if(other.gameObject.CompareTag("Punch")&&damageOnce==false&&shieldOK==true) {
                damageOnce=true;
                anim.SetTrigger("SDamage");
                
                    audioSource.PlayOneShot(blockSound);
                    
                
                Invoke("DamageDelay",0.15f);
            }
        }
    }

    public void GetUp()
    {
        anim.SetTrigger("UP");
    }

    public void BBoxOn () {

    }

    
    public void AttackDelay2 () {

        
    }

    public void DodgeDelay1 () {

    }

    public void BBoxOff () {

    }

    public void AttackNumberPlus ()
	{
        

        
    }

    public void DodgeNumberPlus ()
	{
        
    }

    /// <summary>
    /// Sword hits leave damageOnce set until DamageOff or DamageDelay runs, and until then every
    /// later trigger hit is ignored.
    /// </summary>
    public void DamageOff () {
        damageOnce=false;
    }
    /// <summary>
    /// breakOn gates the ElephantGod's second roll; BreakOff and BreakDelay can only clear it.
    /// </summary>
    public void BreakOff () {
        breakOn=false;
    }

    private void BreakDelay () {
        breakOn=false;
    }

    private void DamageDelay () {
        damageOnce=false;
    }

    

    /// <summary>
    /// Returns the shield collider for outside callers; it is null on models that Start gave no
    /// shield.
    /// </summary>
    public BoxCollider ShieldB () {
        return shieldB;
    }
    
}
