/*
 * Drives an NPC melee fighter that moves with both a CharacterController and a NavMeshAgent and
 * picks targets by tag. Start finds weapon and shield colliders along bone paths chosen by the
 * object's name, sets a damage multiplier from that name, and starts a repeating search:
 * Enemy-tagged bodies look for Friend colliders or the Player, Friend-tagged bodies look for Enemy
 * colliders. Update handles gravity, the agent's on/off state and global stats, and restarts the
 * search whenever the target is null. FixedUpdate then runs death, sidestep, chase, attack or
 * wander in that order, while OnTriggerEnter turns sword contacts into damage on EnemyHealth.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.AI;
using EnemyAI;


/// <summary>
/// Start reads GameObject.Find("GameManager") and its component without a null check, and
/// FixedUpdate looks up a child named Blood every tick, so a scene or prefab lacking either throws
/// NullReferenceException.
/// </summary>
public class EnemyA3 : MonoBehaviour
{
  //歩く速さ
  //歩幅

  [SerializeField] float walkSpeed = 1.0f;
  [SerializeField] float walkStepLength = 1.5f;
  //走る速さ
  //歩幅
  [SerializeField] float runSpeed = 3.0f;
  [SerializeField] float runStepLength = 1.2f;
  [SerializeField] float sprintSpeed = 5.0f;
  [SerializeField] float sprintStepLength = 1.0f;
  [SerializeField] float stepInterval = 5;
  //回転速度
  [SerializeField] float rotateSpeed = 5;

  //しゃがむかどうか
  [SerializeField] bool canCrouch = true;
  //しゃがみ時の速さ
  //しゃがみ時の歩幅
  [SerializeField] float crouchSpeed = 1.5f;
  [SerializeField] float crouchStepLength = 2.0f;

  //遠いときに移動する間隔
  [SerializeField] float changePositionDelay = 3;

  //追従をやめる距離
  //歩き始める距離
  //走り始める距離
  //早歩きを始める距離
  [SerializeField] float stoppingFollowDistance = 3;
  [SerializeField] float followWalkDistance = 5;
  [SerializeField] float followRunDistance = 7;
  [SerializeField] float followSprintDistance = 11;

  //最大射程距離
  //最小射程距離

  [SerializeField] float maxShoothingDistance = 10;
  /// <summary>
  /// FixedUpdate sets maxShoothingDistance to 3 and this to 0 on every tick that reaches its end,
  /// so inspector values only last until the first such tick.
  /// </summary>
  [SerializeField] float minShoothingDistance = 3;

  /// <summary>
  /// Downward speed used in Update while not grounded; Move scales it by Time.deltaTime, so at 60
  /// fps the body drops about 16.7 units in one frame.
  /// </summary>
  private float gravity = 1000f;
  //新しい攻撃力
  private float attackPoint = 10;
  //射程
  public float attackRange = 2.7f;
  /// <summary>
  /// Start picks this from the spawned object's name, from 0.7 to 2.5; any name not listed keeps 1.
  /// </summary>
  private float attackMg = 1f;
  // 索敵対象を
  public float searchRadius = 10f;
  /// <summary>
  /// Seconds between searches, and also the wait before ResetPlayerA/B drop the chosen target, so
  /// with both at 15 a target found at t=0 is cleared around t=15, near the next search.
  /// </summary>
  public float searchInterval = 15f;

  /// <summary>
  /// Update enables or disables this every frame from grounding and frame-to-frame movement.
  /// </summary>
  NavMeshAgent navMeshAgent;         // エージェントコンポーネント
  private AudioSource audioSource;
  private Animator anim;

  /// <summary>
  /// Current chase target; while null, FixedUpdate wanders and Update restarts the search coroutine
  /// each frame.
  /// </summary>
  private Transform enemyTarget;
  /// <summary>
  /// Set by EnemyCharacterDestroyed; Friend bodies read FireOK and ShieldOK from its EnemyA, and
  /// sidesteps turn to face it.
  /// </summary>
  private GameObject player;

  /// <summary>
  /// True while an attack animation runs; UpdateAttack won't start another action while it is set,
  /// and FireDelay, AttackDelay or a DodgeDelay method clears it.
  /// </summary>
  private bool fireOK;

  float distance;
  private Transform currentTarget;
  /// <summary>
  /// Guard state set by UpdateAttack's Shield branch; a SwordP hit while it is true deals half
  /// damage and clears it.
  /// </summary>
  private bool shieldOK;
  private bool backMove;
  private GameObject gameManager;
  private GameManager manager;
  private float damageTime;

  private bool friendAttack;
  private bool getWater;

  public AudioClip walkSound;
  public AudioClip swordSwingSound;
  public AudioClip blockSound;
  public AudioClip footSound;
  public GameObject bladeEffect;
  private AudioSource subFootSystem;

  private float enemyDP;
  private float enemyCurrentDP;
  private float minusDefense;
  private float minusSpeed;
  private float minusAttack;
  private float playerAP;
  private float playerDP;
  private float maxHP;
  /// <summary>
  /// Latches on the first registered sword hit so later contacts are ignored until DamageOff or
  /// DamageDelay resets it.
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
  //貰ったフラグは自分で管理する。
  private bool deathOK;
  Vector3 bloodPos;
  private bool walkOK;
  private bool breakOn;
  private bool dodgeOK;
  private float nearDis;
  private float tmpDis;
  private Transform aimTarget;
  private GameObject objA;
  Vector3 mov;
  private float attackPoint2;
  private bool gameOver;
  private Transform aimTarget2;
  private Transform enemyTarget2;
  /// <summary>
  /// While either sidestep flag is set, FixedUpdate returns after moving, so chasing and new attack
  /// choices pause until RightEnd or LeftEnd clears it.
  /// </summary>
  private bool rightWalk;
  private bool leftWalk;
  /// <summary>
  /// Sidestep destinations, fixed by UpdateAttack when the step starts, not updated as the body
  /// turns.
  /// </summary>
  private Vector3 rightPos;
  private Vector3 leftPos;
  private bool foward;
  private CharacterController chara;
  private bool attackOK2;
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
  private bool clearOK;
  private float magni;
  private bool reelD;
  private AudioSource voiceActor;
  private bool inEffect;
  private int stageNumber;
  private bool voiceArea;
  private float voiceDistance;

  private bool inCardEffect;
  private bool inCardTime;
  private bool inRun;
  private bool enableOnce;
  private GameObject photoMode;
  private float friendDP;
  private float idleTime;




  Vector3 dia;
  float diz;
  float enemyPos;



  Vector3 dia2;
  float diz2;
  float enemyPos2;

  Vector3 dia3;
  float diz3;
  float enemyPos3;

  Vector3 dia4;
  float diz4;
  float enemyPos4;

  Vector3 dia5;
  float diz5;
  float enemyPos5;


  Vector3 dia6;
  float diz6;
  float enemyPos6;
  private bool search1;
  private bool search2;
  private bool search3;
  private float stime1;
  private float stime2;
  private float stime3;
  private GameObject voiceActor2;
  private float myWater;
  private int waterNumber;
  private bool goldWater;
  private float friendAttackP;
  private EnemyAI.EnemyHealth ene;
  private int currentSwordNumber;
  private GameObject swordC;
  GameObject swordD;
  /// <summary>
  /// Handle of the running search loop, kept so Update can stop it before starting a new one.
  /// </summary>
  private Coroutine searchCoroutine;
  /// <summary>
  /// Position at the end of the previous Update, used to get this frame's movement direction.
  /// </summary>
  private Vector3 lastPosition;
  bool swordOnce;
  private bool takeP;
  private GameObject pos1;
  private GameObject pos2;
  private GameObject pos3;
  private GameObject pos4;


  void Awake()
  {

  }
  public void ThrowOff()
  {

  }
  public float MyWater()
  {
    return myWater;
  }

  public bool GetWater()
  {
    return getWater;
  }


  public bool GoldWater()
  {
    return goldWater;
  }

  /// <summary>
  /// Each name branch calls .gameObject on Find's result directly, so a missing bone path throws
  /// here; every blade and shield collider starts disabled so it only hits while a Box or SBox
  /// method has switched it on.
  /// </summary>
  void Start()
  {

    chara = GetComponent<CharacterController>();
    gameManager = GameObject.Find("GameManager");
    manager = gameManager.GetComponent<GameManager>();
    anim = this.GetComponent<Animator>();
    //Here, you get the agent object.
    navMeshAgent = this.GetComponent<NavMeshAgent>();
    audioSource = GetComponent<AudioSource>();




    // The Player body gets two dummy swords and no shield, so shieldB stays null.
    if (gameObject.name == "Player")
    {
      sword = transform.Find("rig:rig/rig:GlobalSRT/rig:UpperBody/rig:Lumbar1/rig:Lumbar2/rig:RShoulder/rig:RBicep/rig:RForearm/rig:RHand/DummySword").gameObject;
      swordB = sword.GetComponent<BoxCollider>();
      swordB.enabled = false;
      sword2 = transform.Find("rig:rig/rig:GlobalSRT/rig:UpperBody/rig:Lumbar1/rig:Lumbar2/rig:LShoulder/rig:LBicep/rig:LForearm/rig:LHand/DummySword").gameObject;
      swordB2 = sword2.GetComponent<BoxCollider>();
      swordB2.enabled = false;
    }

    if (gameObject.name == "KnightEnemy(Clone)")
    {
      sword = transform.Find("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.r/arm_stretch.r/forearm_stretch.r/hand.r/Sword").gameObject;
      swordB = sword.GetComponent<BoxCollider>();
      swordB.enabled = false;
      pos1 = sword.transform.Find("P1").gameObject;
      pos2 = sword.transform.Find("P2").gameObject;
      pos3 = sword.transform.Find("P3").gameObject;
      pos4 = sword.transform.Find("P4").gameObject;
      shield = transform.Find("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.l/arm_stretch.l/forearm_stretch.l/hand.l/Shield").gameObject;
      shieldB = shield.GetComponent<BoxCollider>();
      shieldB.enabled = false;

    }
    // This variant holds a second sword in the left hand instead of a shield, so shieldB is null
    // and SwordF hits always take the unshielded branch in OnTriggerEnter.
    if (gameObject.name == "KnightEnemy2(Clone)")
    {
      sword = transform.Find("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.r/arm_stretch.r/forearm_stretch.r/hand.r/Sword").gameObject;
      swordB = sword.GetComponent<BoxCollider>();
      swordB.enabled = false;
      pos1 = sword.transform.Find("P1").gameObject;
      pos2 = sword.transform.Find("P2").gameObject;
      pos3 = sword.transform.Find("P3").gameObject;
      pos4 = sword.transform.Find("P4").gameObject;

      sword2 = transform.Find("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.l/arm_stretch.l/forearm_stretch.l/hand.l/Sword").gameObject;
      swordB2 = sword2.GetComponent<BoxCollider>();
      swordB2.enabled = false;

    }
    if (gameObject.name == "Draugr(Clone)")
    {
      sword = transform.Find("Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand/weapon").gameObject;
      swordB = sword.GetComponent<BoxCollider>();
      swordB.enabled = false;
      pos1 = sword.transform.Find("P1").gameObject;
      pos2 = sword.transform.Find("P2").gameObject;
      pos3 = sword.transform.Find("P3").gameObject;
      pos4 = sword.transform.Find("P4").gameObject;
      shield = transform.Find("Hips/Spine/Spine1/Spine2/LeftShoulder/LeftArm/LeftForeArm/LeftHand/Shield").gameObject;
      shieldB = shield.GetComponent<BoxCollider>();
      shieldB.enabled = false;
    }


    // Each name check is independent; the last matching one wins, and unmatched names keep the
    // default multiplier.
    if (gameObject.name == "FemaleSwordsman(Clone)")
    {
      attackMg = 1;
    }
    if (gameObject.name == "FemaleSamuraiman(Clone)")
    {
      attackMg = 1.2f;
    }
    if (gameObject.name == "FemaleDualman(Clone)")
    {
      attackMg = 1.3f;
    }
    if (gameObject.name == "FemaleHalberdman(Clone)")
    {
      attackMg = 1.4f;

    }
    if (gameObject.name == "FemaleDaggerman(Clone)")
    {
      attackMg = 0.7f;

    }
    if (gameObject.name == "FemaleBastardman(Clone)")
    {
      attackMg = 1.6f;

    }
    if (gameObject.name == "FemaleAxeman(Clone)")
    {
      attackMg = 1.5f;

    }
    if (gameObject.name == "FemaleGreatSwordman(Clone)")
    {
      attackMg = 1.7f;

    }
    if (gameObject.name == "FemaleOrientalman(Clone)")
    {
      attackMg = 1.55f;

    }
    if (gameObject.name == "Female2Handman(Clone)")
    {
      attackMg = 1.8f;

    }


    if (gameObject.name == "BossGoat(Clone)")
    {
      attackMg = 2f;
    }
    if (gameObject.name == "BossGoat2(Clone)")
    {
      attackMg = 2.5f;
    }


    // Bodies with neither tag never start a search, here or in Update.
    if (this.gameObject.tag == "Enemy")
    {
      searchCoroutine = StartCoroutine(SearchForPlayerA());
    }
    if (this.gameObject.tag == "Friend")
    {
      searchCoroutine = StartCoroutine(SearchForPlayerB());
    }

    // May be null; Update and FixedUpdate check it before reading KillOnce.
    ene = this.GetComponent<EnemyAI.EnemyHealth>();


  }

  public void DodgeP()
  {
  }

  void OnEnable()
  {
    enableOnce = false;
  }
  void OnDisable()
  {
    swordOnce = false;
  }

  // Update is called once per frame
  void Update()
  {
    Vector3 pos = this.transform.position;
    // While airborne the body is pushed straight down and the agent is switched off so it does not
    // also drive the transform.
    if (!chara.isGrounded)
    {
      // Gravity

      mov = Vector3.zero;
      mov.y -= gravity;

      // Finally move the character

      chara.Move(mov * Time.deltaTime);
      navMeshAgent.enabled = false;

    }
    if (chara.isGrounded)
    {
      navMeshAgent.enabled = true;
    }

    // A still body gives a zero vector, which Vector3.Angle reports as 0, enabling the agent; any
    // movement more than 1.5 degrees from straight up, including flat movement at 90 degrees,
    // disables it. This result overrides the grounding check above for the frame.
    Vector3 movement = (transform.position - lastPosition).normalized;
    lastPosition = transform.position;
    if (Vector3.Angle(Vector3.up, movement) > 1.5f)
    {

      navMeshAgent.enabled = false;

    }
    else
    {
      navMeshAgent.enabled = true;
    }
    enemyCurrentDP = enemyDP;
    // Global stats are copied from GameManager's static fields every frame; playerAP is the base
    // of the damage in OnTriggerEnter.
    playerAP = GameManager.currentAttackPoint;
    friendDP = GameManager.currentDefensePoint;
    // Polled until GameStart returns true, then never asked again.
    if (!gameBegin)
    {
      gameBegin = manager.GameStart();

    }
    gameOver = manager.GameOverOK();
    clearOK = manager.ClearOK();

    // master is refreshed later in this method, so this read uses the object found in the previous
    // frame.
    if (this.gameObject.tag == "Enemy")
    {
      if (master != null)
      {
        PlayerAction plA = master.GetComponent<PlayerAction>();

        attackOK2 = plA.AttackOK();

      }
    }
    if (this.gameObject.tag == "Friend")
    {
      if (player != null)
      {
        EnemyA enA = player.GetComponent<EnemyA>();
        if (enA != null)
        {
          attackOK2 = enA.FireOK();
          shieldState = enA.ShieldOK();
        }


      }
    }
    // Floors the result at 5: with attackPoint2 at 0 and playerDP at 12, -12 becomes 5.
    realDamage = attackPoint2 - playerDP;
    if (realDamage <= 0)
    {
      realDamage = 5;

    }
    if (ene != null)
    {
      killOnce = ene.KillOnce();
    }
    // Null whenever no active object carries the Player tag.
    master = GameObject.FindGameObjectWithTag("Player");
    playerDP = GameManager.currentDefensePoint;

    // StartCoroutine runs the search at once up to its first wait, so if nothing is found this
    // stops and restarts the loop every frame, each time also starting another reset wait.
    if (enemyTarget == null)
    {
      if (searchCoroutine != null)
      {
        StopCoroutine(searchCoroutine);
      }
      if (this.gameObject.tag == "Enemy")
      {
        searchCoroutine = StartCoroutine(SearchForPlayerA());
      }
      if (this.gameObject.tag == "Friend")
      {
        searchCoroutine = StartCoroutine(SearchForPlayerB());
      }
    }

  }

  public void DodgeDelay1()
  {

  }
  /// <summary>
  /// Re-fetches and re-enables the CharacterController, then clears the dodge flag along with
  /// fireOK and attackOK so UpdateAttack can choose again.
  /// </summary>
  public void DodgeDelay2()
  {
    chara = GetComponent<CharacterController>();
    chara.enabled = true;
    dodgeROK = false;
    fireOK = false;
    attackOK = false;
  }
  public void DodgeDelay3()
  {
    chara = GetComponent<CharacterController>();
    chara.enabled = true;
    dodgeLOK = false;
    fireOK = false;
    attackOK = false;
  }
  public void DodgeDelay4()
  {
    chara = GetComponent<CharacterController>();
    chara.enabled = true;
    dodgeOK = false;
    fireOK = false;
    attackOK = false;
  }



  public void SEffect()
  {
  }

  public void BackA()
  {
  }

  public void AnimE()
  {
  }

  /// <summary>
  /// Ends an attack at once; both Box calls check for null, so bodies with one blade or none are
  /// handled.
  /// </summary>
  public void AttackDelay()
  {
    attackOK = false;
    fireOK = false;
    BoxOff();
    BoxOff2();
  }
  /// <summary>
  /// Order matters: death returns before anything, a pending sidestep returns before target and
  /// distance logic, and the Player override runs before the distance bands use enemyTarget.
  /// </summary>
  protected virtual void FixedUpdate()
  {
    if (ene != null)
    {
      killOnce = ene.KillOnce();

    }
    // Once EnemyHealth reports a kill, blades are disarmed and Death is triggered on every tick
    // with nothing else run.
    if (killOnce)
    {
      if (swordB != null)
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
    // A sidestep only advances while the agent is on the NavMesh; it faces player, not
    // enemyTarget, during the step.
    if (navMeshAgent.isOnNavMesh)
    {
      if (rightWalk)
      {
        if (navMeshAgent.enabled)
        {
          navMeshAgent.SetDestination(rightPos);
        }
        else
        {
          Vector3.MoveTowards(transform.position, rightPos, 150.0f * Time.deltaTime);
        }

        if (player != null)
        {
          transform.LookAt(player.transform);

        }
        anim.SetBool("Right", true);

        // One RightEnd is pending at a time; it ends the step 2 s after its first tick.
        if (!IsInvoking("RightEnd")) Invoke("RightEnd", 2);
      }
      // Mirrors the right step, with LeftEnd scheduled once and run 2 s after the first tick.
      if (leftWalk)
      {
        if (navMeshAgent.enabled)
        {
          navMeshAgent.SetDestination(leftPos);

        }
        else
        {
          Vector3.MoveTowards(transform.position, leftPos, 150.0f * Time.deltaTime);
        }

        if (player != null)
        {
          transform.LookAt(player.transform);

        }
        anim.SetBool("Left", true);

        if (!IsInvoking("LeftEnd")) Invoke("LeftEnd", 2);
      }
    }




    // Throws if the body has no child named Blood, since Find's result is used directly.
    bloodPos = transform.Find("Blood").gameObject.transform.position;




    if (rightWalk || leftWalk)
    {
      return;
    }

    // An Enemy within 10 units of the Player switches to it whatever the search chose; at 8 units
    // the Player becomes the target even if a Friend was picked.
    if (master != null && this.gameObject.tag == "Enemy")
    {
      dia6 = master.transform.position - transform.position;
      diz6 = dia6.sqrMagnitude;
      enemyPos6 = Mathf.Sqrt(diz6);
      if (enemyPos6 < 10)
      {
        enemyTarget = null;
        enemyTarget = master.transform;
      }
    }

    if (enemyTarget == null)
    {
      RandomMovement();
    }

    // With attackRange 2.7: above 2.7 and under 5 walks toward the target, 2.7 or less stops and
    // attacks, 5 or more wanders, so a target found at 8 units is not chased.
    if (enemyTarget != null && this.gameObject.tag == "Enemy")
    {
      dia = enemyTarget.position - transform.position;
      diz = dia.sqrMagnitude;
      enemyPos = Vector3.Distance(enemyTarget.position, transform.position);
      if (enemyPos < 5 && enemyPos > attackRange)
      {
        if (navMeshAgent.enabled)
        {
          if (navMeshAgent.isOnNavMesh)
          {
            navMeshAgent.isStopped = false;

          }
        }

        anim.SetBool("Walk", true);
        if (navMeshAgent.enabled && navMeshAgent.isOnNavMesh)
        {
          navMeshAgent.SetDestination(enemyTarget.position);
        }
        else
        {
          Vector3.MoveTowards(transform.position, enemyTarget.position, 150.0f * Time.deltaTime);
        }
      }
      // At exactly attackRange the agent stops, but UpdateAttack needs strictly less, so no action
      // is chosen that tick.
      if (enemyPos <= attackRange)
      {

        if (navMeshAgent.enabled)
        {
          if (navMeshAgent.isOnNavMesh)
          {
            navMeshAgent.isStopped = true;
          }
        }

        anim.SetBool("Walk", false);
        UpdateAttack();
      }
      // Logs on every tick the target stays in this band.
      if (enemyPos >= 5)
      {
        Debug.Log("RANDOM");
        RandomMovement();
      }
    }

    // Slerp by rotateSpeed times the step: 5 × 0.02 s (the default fixed step) turns 10% of the
    // remaining angle per tick.
    if (enemyTarget != null)
    {
      Quaternion look2 = Quaternion.LookRotation((enemyTarget.transform.position) - this.transform.position);
      this.transform.rotation = Quaternion.Slerp(this.transform.rotation, look2, Time.deltaTime * rotateSpeed);
    }

    maxShoothingDistance = 3;
    minShoothingDistance = 0;

    // A guard set earlier in this tick is dropped here unless an attack is running.
    if (!fireOK)
    {
      shieldOK = false;
    }
    if (killOnce)
    {
      if (shieldOK)
      {
        swordB.enabled = false;
        if (sword2 != null)
        {

          swordB2.enabled = false;
        }


      }



    }

  }


  /// <summary>
  /// Wanders toward a NavMesh point sampled within 20 units of a random offset of up to 20, a new
  /// one every changePositionDelay seconds (idleTime holds when). If sampling fails, hit.position
  /// stays at its default.
  /// </summary>
  void RandomMovement()
  {

    // 目的地をランダム作成する
    Vector3 randomDirection = UnityEngine.Random.insideUnitSphere * 20;
    randomDirection += transform.position;
    // The animation is set before the idle check, so it keeps playing while the current
    // destination is held.
    if (this.gameObject.name == "Player")
    {
      inRun = true;
      anim.SetBool("Run", true);

    }
    else
    {
      anim.SetBool("Walk", true);
    }
    // Keeps the current destination until idleTime; with changePositionDelay 3, a point set at
    // t=10 is kept until t=13.
    if (Time.time < idleTime)
    {
      return;
    }
    // ランダムな方向に動かす

    UnityEngine.AI.NavMeshHit hit;
    UnityEngine.AI.NavMesh.SamplePosition(randomDirection, out hit, 20.0f, UnityEngine.AI.NavMesh.AllAreas);
    // Turns toward each newly sampled point as well as sending the agent there.
    Quaternion look2 = Quaternion.LookRotation((hit.position) - this.transform.position);
    this.transform.rotation = Quaternion.Slerp(this.transform.rotation, look2, Time.deltaTime * rotateSpeed);
    if (navMeshAgent.isOnNavMesh)
    {
      if (navMeshAgent.enabled)
      {
        navMeshAgent.SetDestination(hit.position);
        // Only updated when the agent accepts a destination, so with the agent off a new point is
        // sampled on every call.
        idleTime = Time.time + changePositionDelay;
      }
      else
      {
        Vector3.MoveTowards(transform.position, hit.position, 150.0f * Time.deltaTime);
      }
    }


  }


  public void Slash3()
  {
  }

  /// <summary>
  /// Loops until stopped; the first search runs immediately when started.
  /// </summary>
  IEnumerator SearchForPlayerA()
  {
    while (true)
    {
      SearchPlayerA();
      yield return new WaitForSeconds(searchInterval);
    }
  }

  IEnumerator SearchForPlayerB()
  {
    while (true)
    {
      SearchPlayerB();
      yield return new WaitForSeconds(searchInterval);
    }
  }
  /// <summary>
  /// Measures each Friend-tagged collider, so a body with several colliders is checked at each of
  /// their transforms.
  /// </summary>
  void SearchPlayerA()
  {

    Collider[] nearbyEnemies = Physics.OverlapSphere(transform.position, searchRadius);
    Transform closestEnemy = null;
    float closestDistance = Mathf.Infinity;

    foreach (Collider enemy in nearbyEnemies)
    {
      if (enemy.CompareTag("Friend"))
      {
        float distance = Vector3.Distance(transform.position, enemy.transform.position);
        if (distance < closestDistance)
        {
          closestEnemy = enemy.transform;
          closestDistance = distance;
        }
      }
    }

    // Random.Range(0, 10) gives 0 to 9, so 0 to 6 is a 7 in 10 chance of the nearest Friend, and
    // the rest go to the Player.
    if (UnityEngine.Random.Range(0, 10) < 7)
    {
      enemyTarget = closestEnemy;

    }
    else
    {
      master = GameObject.FindGameObjectWithTag("Player");

      if (master != null)
      {
        enemyTarget = master.transform;
      }
      else
      {
        // Without a Player the nearest Friend is used, which may be null.
        enemyTarget = closestEnemy;
      }

    }
    // Every search starts its own reset wait, so targets other than the Player are dropped
    // searchInterval seconds later.
    StartCoroutine(ResetPlayerA());

  }
  /// <summary>
  /// Always takes the nearest Enemy-tagged collider in range, or null if none.
  /// </summary>
  void SearchPlayerB()
  {

    Collider[] nearbyEnemies = Physics.OverlapSphere(transform.position, searchRadius);
    Transform closestEnemy = null;
    float closestDistance = Mathf.Infinity;

    foreach (Collider enemy in nearbyEnemies)
    {
      if (enemy.CompareTag("Enemy"))
      {
        float distance = Vector3.Distance(transform.position, enemy.transform.position);
        if (distance < closestDistance)
        {
          closestEnemy = enemy.transform;
          closestDistance = distance;
        }
      }
    }

    enemyTarget = closestEnemy;


    StartCoroutine(ResetPlayerB());

  }

  /// <summary>
  /// Keeps a target only if its object is named exactly "Player", a name check rather than a tag
  /// check.
  /// </summary>
  IEnumerator ResetPlayerA()
  {
    yield return new WaitForSeconds(searchInterval);

    if (enemyTarget != null && enemyTarget.gameObject.name != "Player")
    {
      enemyTarget = null;

    }
  }

  /// <summary>
  /// Clears whatever target is held, even one picked by a later search.
  /// </summary>
  IEnumerator ResetPlayerB()
  {
    yield return new WaitForSeconds(searchInterval);
    enemyTarget = null;



  }

  public void StaminaMinus()
  {

  }

  /// <summary>
  /// Clears both animator bools but only the right flag.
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


  public void Slash1()
  {
  }
  public void SwordP()
  {
    audioSource.PlayOneShot(swordSwingSound);
  }

  /// <summary>
  /// PlayClipAtPoint plays from a temporary source at the body's position with volume 2, not
  /// through this object's AudioSource.
  /// </summary>
  public void FootP()
  {
    if (voiceArea)
    {
      if (gameObject.name != "Player")
      {
        AudioSource.PlayClipAtPoint(footSound, transform.position, 2f);
      }

    }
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
  /// shieldB exists only for KnightEnemy and Draugr bodies, hence the null checks here and in
  /// SBoxOn.
  /// </summary>
  public void SBoxOff()
  {
    if (shieldB != null)
      shieldB.enabled = false;
  }


  public void SBoxOn()
  {
    if (shieldB != null)
      shieldB.enabled = true;
  }
  public void BoxOff()
  {
    if (swordB != null)
    {
      swordB.enabled = false;

    }
  }
  /// <summary>
  /// Needs swordB, which Start sets only for the Player, KnightEnemy, KnightEnemy2 and Draugr
  /// names.
  /// </summary>
  public void BoxOn()
  {
    swordB.enabled = true;
  }

  /// <summary>
  /// Needs swordB2, which Start sets only for the Player and KnightEnemy2 names.
  /// </summary>
  public void BoxOn2()
  {
    swordB2.enabled = true;
  }

  public void BoxOff2()
  {
    if (swordB2 != null)
      swordB2.enabled = false;
  }

  public void BoxOnB()
  {
    swordB.enabled = true;
  }

  /// <summary>
  /// sword and swordB are assigned together in Start, so checking sword covers swordB.
  /// </summary>
  public void BoxOffB()
  {
    if (sword != null)
      swordB.enabled = false;
  }

  public void BoxOn2B()
  {
    if (sword2 != null)
      swordB2.enabled = true;
  }

  public void BoxOff2B()
  {

    swordB2.enabled = false;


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


  /// <summary>
  /// Picks a random Enemy-tagged object as player and target, calling itself again if the pick is
  /// inactive; an empty result leaves both unchanged.
  /// </summary>
  public void EnemyCharacterDestroyed()
  {
    GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
    if (enemies.Length > 0)
    {


      int rand = UnityEngine.Random.Range(0, enemies.Length);
      if (enemies[rand].activeSelf)
      {
        player = enemies[rand];
        aimTarget = player.transform;
        enemyTarget = aimTarget;

      }
      else
      {
        EnemyCharacterDestroyed();
      }





    }

  }
  public void DodgeA()
  {

  }
  public void BBoxOn()
  {
  }

  public void BBoxOff()
  {
  }

  /// <summary>
  /// val from Random.Range(0, 70) is 0 to 69: 0-39 attack (40 in 70), 40-44 guard, 45-49 dodge,
  /// 50-59 right step, 60-69 left step; each branch also needs no action already running.
  /// </summary>
  protected virtual void UpdateAttack()
  {
    if (enemyTarget == null)
    {
      return;
    }
    // Actions that stop or steer the agent need it enabled and on the NavMesh, and none start
    // during a sidestep.
    if (!navMeshAgent.enabled || leftWalk || rightWalk || !navMeshAgent.isOnNavMesh)
    {
      return;
    }
    if (enemyPos < attackRange)
    {
      if (enemyTarget != null)
      {
        Quaternion look2 = Quaternion.LookRotation((enemyTarget.transform.position) - this.transform.position);
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, look2, Time.deltaTime * rotateSpeed);
      }
      int val = UnityEngine.Random.Range(0, 70);

      if (val < 40 && !fireOK && !dodgeOK && !shieldOK)
      {
        // Swordsman bodies use a jump attack 1 time in 5; it leaves the agent running, unlike
        // Fire.
        if (gameObject.name == "EnemySwordMan(Clone)" || gameObject.name == "FemaleSwordsman(Clone)")
        {
          //緊急対応
          int rnda = UnityEngine.Random.Range(0, 5);
          if (rnda == 0)
          {
            fireOK = true;
            anim.SetTrigger("Jump1");

          }
          else
          {
            navMeshAgent.isStopped = true;
            anim.SetTrigger("Fire");
            fireOK = true;
          }


        }
        else
        {
          navMeshAgent.isStopped = true;
          anim.SetTrigger("Fire");
          fireOK = true;
        }




        // FireDelay clears fireOK after 0.3 s, so a new action can be rolled soon after.
        Invoke("FireDelay", 0.3f);

      }

      if (val >= 40 && val < 45 && !shieldOK && !dodgeOK && !fireOK)
      {
        navMeshAgent.isStopped = true;

        anim.SetTrigger("Shield");
        shieldOK = true;

      }

      // distance is the value stored at the end of the previous call, 0 before the first one.
      if (val >= 45 && val < 50 && !dodgeOK && distance < 2 && !fireOK && !shieldOK)
      {
        dodgeOK = true;
        walkOK = false;
        anim.SetBool("Walk", false);
        anim.SetTrigger("Dodge");

        // DodgeDelay clears dodgeOK after 1.3 s.
        Invoke("DodgeDelay", 1.3f);
      }

      if (val >= 50 && val < 60 && !rightWalk && !leftWalk && !fireOK && !shieldOK)
      {

        // Range(2, 4) gives 2 or 3 units right plus 5 forward; at the origin facing +z a roll of 3
        // gives (3, 0, 5). FixedUpdate then walks there.
        rightPos = transform.position + (transform.right * UnityEngine.Random.Range(2, 4)) + (transform.forward * 5f);

        anim.SetBool("Walk", false);
        walkOK = false;
        rightWalk = true;

      }

      if (val >= 60 && val < 70 && !leftWalk && !rightWalk && !fireOK && !shieldOK)
      {

        // Same as the right step, mirrored to the left.
        leftPos = transform.position - (transform.right * UnityEngine.Random.Range(2, 4)) + (transform.forward * 5f);
        anim.SetBool("Walk", false);
        walkOK = false;
        leftWalk = true;

      }
      if (val >= 70)
      {
        int random = UnityEngine.Random.Range(0, 6);
        if (random == 0 && !shieldOK)
        {


          if (gameObject.name == "EnemySwordMan(Clone)" || gameObject.name == "FemaleSwordsman(Clone)")
          {

            int rnda = UnityEngine.Random.Range(0, 5);
            if (rnda == 0)
            {
              fireOK = true;
              anim.SetTrigger("Jump1");

            }
            else
            {
              navMeshAgent.isStopped = true;
              anim.SetTrigger("Fire");
              fireOK = true;
            }
          }
          else
          {
            navMeshAgent.isStopped = true;
            anim.SetTrigger("Fire");
            fireOK = true;
          }


          Invoke("FireDelay", 0.3f);
        }

        if (random == 1 && !dodgeOK)
        {
          if (gameObject.name == "EnemySwordMan(Clone)" || gameObject.name == "FemaleSwordsman(Clone)")
          {

            int rnda = UnityEngine.Random.Range(0, 5);
            if (rnda == 0)
            {
              fireOK = true;
              anim.SetTrigger("Jump1");

            }
            else
            {
              navMeshAgent.isStopped = true;
              anim.SetTrigger("Fire");
              fireOK = true;
            }
          }
          else
          {

            navMeshAgent.isStopped = true;
            anim.SetTrigger("Fire");
            fireOK = true;
          }




          Invoke("FireDelay", 0.3f);
        }



        if (random == 2 && !dodgeLOK)
        {
          dodgeLOK = true;
          walkOK = false;
          anim.SetBool("Walk", false);
          anim.SetTrigger("DodgeL");

          Invoke("DodgeDelayL", 1.3f);
        }





        if (random == 3 && !dodgeROK)
        {
          dodgeROK = true;
          walkOK = false;
          anim.SetBool("Walk", false);
          anim.SetTrigger("DodgeR");
          Invoke("DodgeDelayR", 1.3f);
        }

        if (random == 4 && !fireOK)
        {

          fireOK = true;
          anim.SetTrigger("Combo");




          Invoke("FireDelay", 0.3f);

        }


        if (random == 5 && !fireOK)
        {

          fireOK = true;
          anim.SetTrigger("Combo2");




          Invoke("FireDelay", 0.3f);

        }

        if (random >= 6)
        {
          walkOK = false;
          anim.SetBool("Walk", false);
        }
      }
      if (gameObject.name == "Player")
      {
        Quaternion look3 = Quaternion.LookRotation((enemyTarget.transform.position) - this.transform.position);
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, look3, Time.deltaTime * rotateSpeed);
      }

      // Stored for the dodge check in the next call.
      distance = Vector3.Distance(transform.position, enemyTarget.position);

      int zr = UnityEngine.Random.Range(0, 80);
      // zr < 20 is 1 in 4; this code is only reached under attackRange, so with 2.7 the lunge
      // range is 1.5 to 2.7. FowardDelay allows another after 0.6 s.
      if (zr < 20 && !foward && !fireOK && !shieldOK && distance > 1.5f && distance < 6f)
      {
        foward = true;
        anim.SetTrigger("Foward");
        Invoke("FowardDelay", 0.6f);

      }


    }
  }

  public void JumpA()
  {
    anim.SetTrigger("Jump2");
  }

  public void EraseEnd()
  {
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

  /// <summary>
  /// Same value as FireOK.
  /// </summary>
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
    attackOK = false;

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
  /// Only Enemy-tagged bodies take damage here. Branch order matters: the first matching branch
  /// sets damageOnce, so the later ones skip that contact.
  /// </summary>
  void OnTriggerEnter(Collider other)
  {
    // A dead body only retriggers Death.
    if (killOnce)
    {
      anim.SetTrigger("Death");
      return;
    }
    if (this.gameObject.tag == "Enemy")
    {
      if (other.gameObject.tag == "SwordP" && !damageOnce && shieldOK)
      {
        damageOnce = true;
        shieldOK = false;

        Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation), 0.8f);
        // Blocked hits pass half: playerAP 30 and enemyDP 10 give 10, while an open hit passes 20.
        GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(transform.position, transform.position, (playerAP - enemyDP) / 2, other);
        anim.SetTrigger("SDamage");
        audioSource.PlayOneShot(blockSound);
      }
      if (other.gameObject.tag == "SwordP" && !damageOnce && !shieldOK)
      {
        damageOnce = true;
        anim.CrossFade("damage_A", 0.2f);

        GetComponent<EnemyAI.EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP - enemyDP, other);

      }
      // Friend swords are blocked by the shield collider being enabled, not by shieldOK.
      if (other.gameObject.tag == "SwordF" && !damageOnce && shieldB != null && shieldB.enabled)
      {
        damageOnce = true;
        shieldOK = false;
        Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation), 0.8f);
        GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(transform.position, transform.position, (playerAP - enemyDP) / 2, other);
        anim.SetTrigger("SDamage");
        audioSource.PlayOneShot(blockSound);
      }
      if (other.gameObject.tag == "SwordF" && !damageOnce && (shieldB == null || !shieldB.enabled))
      {
        damageOnce = true;

        anim.CrossFade("damage_A", 0.2f);

        GetComponent<EnemyAI.EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP - enemyDP, other);

      }



    }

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

  void DamageDelay()
  {
    damageOnce = false;
  }


  /// <summary>
  /// Null for bodies Start gave no shield.
  /// </summary>
  public BoxCollider ShieldB()
  {
    return shieldB;
  }
}
