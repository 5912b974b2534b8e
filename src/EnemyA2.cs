/*
 * Runs one melee enemy's behaviour. Awake caches components and, by the spawned clone's name,
 * finds weapon and body colliders in the skeleton and switches them off. Each FixedUpdate loads
 * stats once, applies gravity through the CharacterController, chases the player within 25 units
 * or wanders to random "SpawnP" points beyond that, and rolls attacks and dodges in UpdateAttack.
 * The flags fireOK, dodgeOK, dodgeLOK, dodgeROK and foward act as locks: an action sets one, and a
 * delay method run by Invoke clears it. Public hooks such as BoxOn/BoxOff toggle hit colliders,
 * and incoming hits pass damage to EnemyAI.EnemyHealth under a short damageOnce lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.AI;

public class EnemyA2 : MonoBehaviour
{
    /// <summary>
    /// When enabled, the agent drives movement. When it is disabled, FixedUpdate turns the
    /// CharacterController on and moves the body only by gravity.
    /// </summary>
    private NavMeshAgent navMeshAgent;

    /// <summary>
    /// Used as the agent speed within followWalkDistance in UpdateFollow, and as the straight-line
    /// speed when wandering off the navmesh.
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
    /// Copied into the agent's stoppingDistance on each UpdateFollow call.
    /// </summary>
    [SerializeField]
    private float stoppingFollowDistance = 3f;
    /// <summary>
    /// The three follow distances are tested in rising order (walk, then run, then sprint), so they
    /// must stay ascending for each tier to be reachable.
    /// </summary>
    [SerializeField]
    private float followWalkDistance = 5f;
    [SerializeField]
    private float followRunDistance = 7f;
    [SerializeField]
    private float followSprintDistance = 11f;
    [SerializeField]
    private float maxShoothingDistance = 10f;
    [SerializeField]
    private float minShoothingDistance = 3f;
    /// <summary>
    /// Used as a per-step downward displacement rate: Move(mov * deltaTime) with a 0.02 s fixed
    /// step moves the body down 1 unit per step while it is not grounded.
    /// </summary>
    private float gravity = 50.0f;
    private AudioSource audioSource;
    private Animator anim;
    private float attackPoint = 10f;

    /// <summary>
    /// Current chase and attack target. aimTarget is kept equal to it wherever either one is set.
    /// </summary>
    private Transform enemyTarget;
    private GameObject player;
    private bool fireOK;

    /// <summary>
    /// Recomputed in UpdateFollow and UpdateAttack as the distance to enemyTarget. Only the latest
    /// caller's value remains.
    /// </summary>
    private float distance;

    private Transform currentTarget;
    private bool shieldOK;

    private bool backMove;
    private GameObject gameManager;
    private GameManager manager;

    /// <summary>
    /// Multiplier applied to playerAP in EnemyHit2. At 1, the damage passed equals playerAP.
    /// </summary>
    private float damageMG = 1f;

    private float damageTime;
    private Rigidbody rigid;

    public AudioClip walkSound;
    public AudioClip swordSwingSound;
    public AudioClip footSound;

    public float fieldOfViewAngle = 45f;
    public float attackRange = 5f;
    public float rotationSpeed = 5f;

    private bool effectOn;
    private int swordType;

    private bool marking;

    private GameObject swordSource;

    private float playerAP;
    private float playerDP;
    private float maxHP;
    /// <summary>
    /// Hit lock shared by every damage path. It is set on a hit and cleared by DamageDelay 0.15 to
    /// 0.2 s later, so overlapping contacts count once.
    /// </summary>
    private bool damageOnce;
    private GameObject sword;
    private GameObject shield;
    private BoxCollider swordB;
    private GameObject sword2;
    private BoxCollider swordB2;
    private BoxCollider shieldB;

    private GameObject bodyCol;
    private BoxCollider bodyCollider;
    private bool deathOnce;
    private bool gameBegin;
    private bool deathOK;

    private Vector3 bloodPos;

    private bool walkOK;
    private bool breakOn;
    private bool dodgeOK;

    private float nearDis;

    private float tmpDis;
    private Transform aimTarget;

    private GameObject objA;
    private Vector3 mov;
    private float attackPoint2;
    private bool gameOver;
    private Transform aimTarget2;
    private Transform enemyTarget2;
    private bool rightWalk;
    private bool leftWalk;
    private Vector3 rightPos;
    private Vector3 leftPos;
    private bool foward;
    private CharacterController chara;
    private bool attackOK;
    private bool dodgeLOK;
    private bool dodgeROK;

    private bool killOnce;
    private GameObject actor;

    private float playerDistance;
    private GameObject friend;

    private float friendDistance;
    private Transform friendTransform;
    private float realDamage;
    private GameObject master;
    private float enemyAttackPoint;
    private float enemyDP;
    private bool enemyS;

    /// <summary>
    /// Health component that owns the death state, read each step through KillOnce().
    /// </summary>
    private EnemyAI.EnemyHealth ene;

    private float goblinDP;

    private float goblinAP;

    private bool firstAttack;

    private GameObject pos1;
    private GameObject pos2;
    private GameObject pos3;
    private GameObject pos4;

    private float friendAP;
    private float friendDP;
    private bool shieldState;
    private bool inEffect;
    private bool fireEffectOn;
    private bool electricEffectOn;
    private bool poisonEffectOn;
    /// <summary>
    /// Distance to the actor, refreshed partway through FixedUpdate. The range checks above that
    /// refresh use the previous step's value, and it starts at 0.
    /// </summary>
    private float enemyPos;
    private float enemyPos2;
    private float enemyPos3;

    /// <summary>
    /// Offset to the actor and its squared length. The square root of the squared length becomes
    /// enemyPos.
    /// </summary>
    private Vector3 dia;
    private float diz;
    private Vector3 dia2;
    private float diz2;
    private Vector3 dia3;
    private float diz3;

    private float attackDuration;
    private bool isAttacking;
    private Transform playerT;
    private float playerAP2;
    private bool useMagic;
    private int enemyLevel;
    private BoxCollider bodyCol1;
    private CapsuleCollider bodyCol2;
    /// <summary>
    /// Set when a Combo starts and cleared one second after JumpOff. While it is set, FixedUpdate
    /// does not re-enable the root body colliders.
    /// </summary>
    private bool jumpAttack;
    /// <summary>
    /// Counts seconds while wandering. At 8 it resets to 0 and clears enemyS.
    /// </summary>
    private float searchTime;
    /// <summary>
    /// Both once-flags are cleared in OnDisable, so a re-enabled object reloads its stats and looks
    /// up the player again.
    /// </summary>
    private bool statusOnce;

    private bool actorOnce;
    /// <summary>
    /// Exclusive upper bound for the random enemy level, capped at 20.
    /// </summary>
    private int levelLimit;
    private void Awake()
    {
        // Spawn points are gathered once. Objects tagged "SpawnP" after Awake are never picked by
        // SearchEnemy.
        spawnPoints = GameObject.FindGameObjectsWithTag("SpawnP");
        // Stores the Blood child's world position at this moment.
        bloodPos = transform.Find("Blood").gameObject.transform.position;
        ene = GetComponent<EnemyAI.EnemyHealth>();
        rigid = GetComponent<Rigidbody>();
        chara = GetComponent<CharacterController>();

        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();

        anim = GetComponent<Animator>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();

        // Example: with m_level 3, levelLimit is 7, and Random.Range(0, 7) gives a level from 0 to
        // 6. EnemyStatus then uses that level as an index into the GameManager stat arrays.
        levelLimit = GameManager.m_level + 4;
        if (levelLimit > 20) { levelLimit = 20; }
        // Each name branch walks a fixed bone path. If any path segment is missing, Find returns
        // null and reading .gameObject throws here.
        if (gameObject.name == "BossEnemy(Clone)")
        {
            enemyLevel = UnityEngine.Random.Range(0, levelLimit);
            // Weapon colliders start off. BoxOn and BoxOn2 enable them, and BoxOff, BoxOff2 and
            // ColOff disable them.
            sword = transform.Find("root/Anglerox_/Anglerox_ Pelvis/Anglerox_ Spine/Anglerox_ Spine1/Anglerox_ Spine2/Anglerox_ Neck/Anglerox_ R Clavicle/Anglerox_ R UpperArm/Anglerox_ R Forearm/Anglerox_ R Hand/Cube").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;
            sword2 = transform.Find("root/Anglerox_/Anglerox_ Pelvis/Anglerox_ Spine/Anglerox_ Spine1/Anglerox_ Spine2/Anglerox_ Neck/Anglerox_ L Clavicle/Anglerox_ L UpperArm/Anglerox_ L Forearm/Anglerox_ L Hand/Cube").gameObject;
            swordB2 = sword2.GetComponent<BoxCollider>();
            swordB2.enabled = false;
            bodyCol2 = GetComponent<CapsuleCollider>();
        }
        if (gameObject.name == "BossEnemy2(Clone)")
        {
            enemyLevel = UnityEngine.Random.Range(0, levelLimit);
            sword = transform.Find("root/Onyscidus_Pelvis/Onyscidus_Pelvis2/Onyscidus_UpperSpine1/Onyscidus_LegFontRight1/Onyscidus_LegFontRight2/Onyscidus_LegFontRight3/Cube").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;
            sword2 = transform.Find("root/Onyscidus_Pelvis/Onyscidus_Pelvis2/Onyscidus_UpperSpine1/Onyscidus_LegFontLeft1/Onyscidus_LegFontLeft2/Onyscidus_LegFontLeft3/Cube").gameObject;
            swordB2 = sword2.GetComponent<BoxCollider>();
            swordB2.enabled = false;


            // This body Cube collider is switched together with the first weapon in BoxOn and
            // BoxOff, because those methods test bodyCol.
            bodyCol = transform.Find("root/Onyscidus_Pelvis/Cube").gameObject;
            bodyCollider = bodyCol.GetComponent<BoxCollider>();
            bodyCollider.enabled = false;
            // The root BoxCollider is re-enabled in FixedUpdate on every step outside a jump
            // attack.
            bodyCol1 = GetComponent<BoxCollider>();
        }
        if (gameObject.name == "BigBoss(Clone)")
        {
            enemyLevel = UnityEngine.Random.Range(0, levelLimit);
            sword = transform.Find("root/Ursacetus_/Ursacetus_ Pelvis/Ursacetus_ Spine/Ursacetus_ Spine1/Ursacetus_ Spine2/Ursacetus_ R Clavicle/Ursacetus_ R UpperArm/Ursacetus_ R Forearm/Ursacetus_ R Hand/Cube").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;
            sword2 = transform.Find("root/Ursacetus_/Ursacetus_ Pelvis/Ursacetus_ Spine/Ursacetus_ Spine1/Ursacetus_ Spine2/Ursacetus_ L Clavicle/Ursacetus_ L UpperArm/Ursacetus_ L Forearm/Ursacetus_ L Hand/Cube").gameObject;
            swordB2 = sword2.GetComponent<BoxCollider>();
            swordB2.enabled = false;
        }

        // Orc and Juggernaut set no enemyLevel and have no case in EnemyStatus. Their attack and
        // defence come only from AttackPointSet and DefesenPointSet.
        if (gameObject.name == "OrcEnemy(Clone)")
        {
            sword = transform.Find("ORK_Reference/ORK_Hips/ORK_Spine/ORK_Spine1/ORK_Spine2/ORK_RightShoulder/ORK_RightArm/ORK_RightForeArm/ORK_RightHand/Sword/Sword").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;
            shield = transform.Find("ORK_Reference/ORK_Hips/ORK_Spine/ORK_Spine1/ORK_Spine2/ORK_LeftShoulder/ORK_LeftArm/ORK_LeftForeArm/ORK_LeftHand/Shield").gameObject;
            shieldB = shield.GetComponent<BoxCollider>();
            shieldB.enabled = false;

            // The four child points must exist under the weapon, or this lookup throws.
            pos1 = sword.transform.Find("P1").gameObject;
            pos2 = sword.transform.Find("P2").gameObject;
            pos3 = sword.transform.Find("P3").gameObject;
            pos4 = sword.transform.Find("P4").gameObject;
        }

        if (gameObject.name == "Juggernaut(Clone)")
        {
            sword = transform.Find("Juggernaut_Reference/Juggernaut_Hips/Juggernaut_Spine/Juggernaut_Spine1/Juggernaut_Spine2/Juggernaut_RightShoulder/Juggernaut_RightArm/Juggernaut_RightForeArm/Juggernaut_RightHand/transform1/Juggernaut_Club1/Juggernaut_Club2/Cube").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;

            pos1 = sword.transform.Find("P1").gameObject;
            pos2 = sword.transform.Find("P2").gameObject;
            pos3 = sword.transform.Find("P3").gameObject;
            pos4 = sword.transform.Find("P4").gameObject;
        }
    }

    /// <summary>
    /// The marking flag is returned by MarkingEnemy and MarkingReturn, and OnDisable resets it.
    /// </summary>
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
        if(gameObject.name != "Goblin(Clone)") {
            return enemyAttackPoint;
        }
        else {
            return goblinAP;
        }
      
    }

    /// <summary>
    /// Both fields get the same value, so EnemyAP reports it whether or not the object is a goblin.
    /// For the three boss names, the first FixedUpdate later overwrites enemyAttackPoint from the
    /// stat tables.
    /// </summary>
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
    /// Clearing statusOnce and actorOnce makes the next enable run EnemyStatus and UpdateTarget
    /// again on its first FixedUpdate.
    /// </summary>
    private void OnDisable()
    {
        marking = false;
        actorOnce = false;
        statusOnce = false;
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

    /// <summary>
    /// AT1, AT2 and AT3 have empty bodies, so calling them has no effect.
    /// </summary>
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



    /// <summary>
    /// Looks up the player only while actor is null. FixedUpdate calls this once per enable, so a
    /// player that appears later is not picked up until the object is re-enabled.
    /// </summary>
    void UpdateTarget()
    {
        if (actor == null)
        {
            actor = GameObject.FindGameObjectWithTag("Player");
        }
    }
    /// <summary>
    /// Indexes the per-type attack and defence tables with enemyLevel. Each table needs at least
    /// levelLimit entries, up to 20. Other names keep whatever values were set before.
    /// </summary>
    private void EnemyStatus()
    {
        switch (gameObject.name)
        {
            case "BossEnemy(Clone)":
                enemyAttackPoint = GameManager.enemyAttackPoint5[enemyLevel];
                enemyDP = GameManager.enemyDefensePoint5[enemyLevel];
                break;

            case "BossEnemy2(Clone)":
                enemyAttackPoint = GameManager.enemyAttackPoint6[enemyLevel];
                enemyDP = GameManager.enemyDefensePoint6[enemyLevel];
                break;
            case "BigBoss(Clone)":
                enemyAttackPoint = GameManager.enemyAttackPoint7[enemyLevel];
                enemyDP = GameManager.enemyDefensePoint7[enemyLevel];
                break;
        }
    }

    void FixedUpdate()
    {
         // Runs once per enable, on the first physics step rather than in Awake.
         if(!statusOnce)
        {
            statusOnce = true;
            EnemyStatus();
        }

        if(!actorOnce)
        {
            actorOnce = true;
            UpdateTarget();
        }

        if (navMeshAgent.enabled == true)
        {
           // While the agent moves the body, the CharacterController stays on only during a strafe
           // or dodge.
           if(!rightWalk && !leftWalk && !dodgeLOK && !dodgeOK && !dodgeROK)
            {
                chara.enabled = false;
            }

            // isStopped is touched only when the agent is on a navmesh, because Unity reports an
            // error when it is set off-mesh.
            if (navMeshAgent.isOnNavMesh) {
                navMeshAgent.isStopped = false;
            }

        }
        else
        {
            // With the agent off, gravity is applied through the controller until it reports
            // grounded.
            chara.enabled = true;
            if (!chara.isGrounded)
            {
                mov = Vector3.zero;
                mov.y -= gravity;
                chara.Move(mov * Time.deltaTime);
            }
        }

        // Agent-enabled counterpart of the gravity above. Both depend on opposite agent states, so
        // they never both run in one step.
        if (navMeshAgent.enabled && !chara.isGrounded)
        {
            mov = Vector3.zero;
            mov.y -= gravity;
            chara.Move(mov * Time.deltaTime);
        }


        // Player attack values are polled every step from GameManager statics and used by the
        // damage handlers below.
        playerAP = GameManager.totalAttackPoint;
        playerAP2 = GameManager.currentMagicAttackPoint;

        // attackOK mirrors whether the player is attacking. It is read only once a player target
        // exists, and it feeds the reactive dodges in UpdateAttack.
        if (gameObject.tag == "Enemy")
        {
            var playerObj = GameObject.FindGameObjectWithTag("Player");
            if (playerObj != null&&player != null)
            {
               if (playerObj.tag == "Player")
                {
                    var act = playerObj.GetComponent<PlayerAction>();
                    attackOK = act.AttackOK();
                }
            }
        }

        // The death state is read before the game-state check, so weapon colliders are switched
        // off even while the game is paused or over.
        killOnce = ene.KillOnce();
         if (killOnce)
         {
            if (swordB != null) swordB.enabled = false;
            if(sword2 != null)
            {
                swordB2.enabled = false;
            }
        }

        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();

        // All behaviour below runs only after the game has started and before it is over.
        if (!gameBegin || gameOver)
        {
            return;
        }


        if (killOnce)
        {
            // Once dead, the Death trigger is set again on every step.
            anim.SetTrigger("Death");
        }
        else {
        if (actor != null)
        {
            playerT = actor.transform;
        }
        

            if (!jumpAttack)
            {
                if (bodyCol1 != null)
                {
                    bodyCol1.enabled = true;
                }
                if (bodyCol2 != null)
                {
                    bodyCol2.enabled = true;
                }
            }


            if (swordB != null && swordB.enabled)
            {
                Debug.Log("GIANTON");
            }

            // If any of the three target references is missing, an Enemy-tagged object resets all
            // three to the cached actor.
            if ((enemyTarget == null && gameObject.tag == "Enemy") || (aimTarget == null && gameObject.tag == "Enemy") || (player == null && gameObject.tag == "Enemy")) 
            {
                if(actor != null)
                {
                    player = actor;
                    enemyTarget = player.transform;
                    aimTarget = enemyTarget;
                 }
            }

            if (actor != null && navMeshAgent.enabled == true && gameObject.tag == "Enemy")
            {
                if (enemyPos <= 6f)
                {
                    // Range(0, 2050) gives a 1 in 2050 chance per step. At 50 steps per second,
                    // that averages one dodge about every 41 seconds within 6 units.
                    int dodgeChance = UnityEngine.Random.Range(0, 2050);
                    if (dodgeChance == 0)
                    {
                        anim.SetBool("Walk", false);
                        dodgeOK = true;
                        walkOK = false;
                        anim.SetTrigger("Dodge");
                        Invoke("DodgeDelay", 0.4f);
                    }
                }


                // Attack range is 6 units, or 14 for BigBoss. The check uses enemyPos from the
                // previous step.
                if (gameObject.name != "BigBoss(Clone)")
                {
                    if(enemyPos <= 6f)
                    {
                        UpdateAttack();
                    }
                }
                else
                {
                    if (enemyPos <= 14f)
                    {
                        UpdateAttack();
                    }
                }
                // The wander targets are cleared on every step while this block runs. The wander
                // branch below therefore calls SearchEnemy again on each step it runs.
                enemyTarget2 = null;
                aimTarget2 = null;
                dia = actor.transform.position - transform.position;
                diz = Vector3.SqrMagnitude(dia);
                // The square root of the squared magnitude is the plain distance to the actor.
                enemyPos = Mathf.Sqrt(diz);
                // Chase band from 5 to 25 units. Below 5, SetDestination is not called here, so
                // the agent keeps its last destination.
                if (enemyPos <= 25f && enemyPos >= 5f )
                {
                    if (gameObject.name == "BigBoss(Clone)") { 
                        Debug.Log("PLAYERCHASE");
                    }
                    anim.SetBool("Walk", true);
                    if (enemyTarget != null)
                    {
                        navMeshAgent.isStopped = false;
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }

                    if (gameObject.name == "BossEnemy(Clone)")
                    {
                        // Inside the 5–25 band, this test is true only between 24 and 25 units. A
                        // 1 in 30 roll per step then starts a Combo, locked by fireOK for 0.6 s
                        // and by jumpAttack until after JumpOff.
                        if (enemyPos <= 27f && enemyPos > 24f)
                        {
                            int AttackCh = UnityEngine.Random.Range(0, 30);
                            if (AttackCh == 0 && fireOK == false &&jumpAttack == false )
                            {
                                jumpAttack = true;
                                anim.SetBool("Walk", false);
                                fireOK = true;
                                anim.SetTrigger("Combo");
                                Invoke("AttackDelay", 0.6f);
                            }
                        }
                        // Inside the band, this test is true only between 5 and 6 units.
                        if (enemyPos < 6f)
                        {
                            anim.SetBool("Walk", false);
                            UpdateAttack();
                        }
                        if (enemyPos >= 6f)
                        {
                            if (player != null)
                            {
                                if (navMeshAgent.enabled == false)
                                {
                                    if (enemyPos < 25f)
                                    {
                                        navMeshAgent.isStopped = false;
                                        aimTarget = player.transform;
                                        enemyTarget = aimTarget;
                                        navMeshAgent.enabled = true;
                                        anim.SetBool("Walk", true);
                                        navMeshAgent.SetDestination(enemyTarget.position);
                                    }
                                }
                            }
                        }
                    }



                    if (gameObject.name == "BossEnemy2(Clone)")
                    {
                        // Between 12 and 18 units, a 1 in 15 roll per step starts a Combo under
                        // the same locks as the other boss.
                        if (enemyPos <= 18f && enemyPos > 12f)
                        {
                            int AttackCh = UnityEngine.Random.Range(0, 15);
                            if (AttackCh == 0 && fireOK == false && jumpAttack == false)
                            {
                                jumpAttack = true;
                                anim.SetBool("Walk", false);
                                fireOK = true;
                                anim.SetTrigger("Combo");
                                Invoke("AttackDelay", 0.6f);
                            }
                        }
                        if (enemyPos >= 6f )
                        {
                            if (player != null)
                            {
                                if (navMeshAgent.enabled == false)
                                {
                                    if(enemyPos < 25f)
                                    {
                                        aimTarget = player.transform;
                                        enemyTarget = aimTarget;
                                        navMeshAgent.enabled = true;
                                        anim.SetBool("Walk", true);
                                        navMeshAgent.SetDestination(enemyTarget.position);
                                    }
                                }
                            }
                        }
                        // A roll under 10 out of 200 gives a 5% chance per step. Inside the band,
                        // the 6-unit test limits it to 5–6 units, and Range(0, 3) then picks back,
                        // left or right.
                        var dodgeChance = UnityEngine.Random.Range(0, 200);
                        if(dodgeChance < 10)
                        {
                            if(enemyPos <= 6f)
                            {
                                anim.SetBool("Walk", false);
                                var dodgeDirection = UnityEngine.Random.Range(0, 3);
                                
                                if (dodgeDirection == 0)
                                {
                                    // Each dodge starts only when every action lock is clear. Its
                                    // own delay method clears its flag 0.4 s later.
                                    if (dodgeOK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
                                    {
                                        anim.SetBool("Walk", false);
                                        dodgeOK = true;
                                        walkOK = false;
                                        anim.SetTrigger("Dodge");
                                        Invoke("DodgeDelay", 0.4f);
                                    }
                                }
                                if (dodgeDirection == 1)
                                {
                                    if (dodgeLOK == false && shieldOK == false && fireOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                                    {
                                        anim.SetBool("Walk", false);
                                        dodgeLOK = true;
                                        walkOK = false;
                                        anim.SetTrigger("DodgeL");
                                        Invoke("DodgeDelayL", 0.4f);
                                    }
                                }
                                if (dodgeDirection == 2)
                                {
                                    if (dodgeROK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeOK == false && foward == false)
                                    {
                                        anim.SetBool("Walk", false);
                                        dodgeROK = true;
                                        walkOK = false;
                                        anim.SetTrigger("DodgeR");
                                        Invoke("DodgeDelayR", 0.4f);
                                    }
                                }
                             }
                        }
                    }
                }
            }

            // Beyond 25 units the enemy drops the player as a target and wanders. enemyPos is
            // updated only inside the chase block, so a stale value can decide this branch.
            if (enemyPos >= 25f) {

                if (gameObject.name == "BigBoss(Clone)")
                {
                    Debug.Log("DUMMYCHASE");
                }
                aimTarget = null;
                enemyTarget = null;

                if (enemyTarget2 == null)
                {
                  enemyS = true;
                   SearchEnemy();

                }
                // Takes the search result, which stays null when the random pick was missing or
                // farther than 50 units.
                enemyTarget2 = aimTarget2;
                navMeshAgent.enabled = true;
                anim.SetBool("Walk", true);

                if (enemyTarget2 != null)
                {
                    if(navMeshAgent.isOnNavMesh == true)
                    {
                        navMeshAgent.SetDestination(enemyTarget2.position);
                    }
                    else
                    {
                        // Off the navmesh, the body moves straight at walkSpeed, with no pathing
                        // around obstacles.
                        transform.position = Vector3.MoveTowards(transform.position, enemyTarget2.position, walkSpeed * Time.deltaTime);
                    }
                }

                // A wander point that ends up more than 50 units away is dropped.
                if (enemyTarget2 != null && Vector3.Distance(transform.position, enemyTarget2.position) > 50f) //if distance 거리가 멀어졌을때 찾고 있던 적을 리셋
                {
                    enemyS = false;
                    enemyTarget2 = null;
                }


                // An 8-second timer that clears enemyS. Nothing else in the shown code resets the
                // timer early.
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

            if (enemyTarget != null)
            {

                // The enemy turns toward the target only beyond 3 units, with height removed. The
                // 0.01 squared-length guard keeps LookRotation from getting a zero vector.
                if (enemyPos > 3f)
                {
                    Vector3 direction = enemyTarget.position - transform.position;
                    direction.y = 0;
                    if (direction.sqrMagnitude > 0.01f)
                    {
                        Quaternion rotation = Quaternion.LookRotation(direction.normalized);
                        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, rotationSpeed * Time.deltaTime);
                    }

                }
            }


            // Below 0.1 units per second the agent counts as stalled. The walk animation stops,
            // and at 15 or more units a new wander point is sought if none is set.
            if (navMeshAgent.velocity.magnitude < 0.1f)
            {
                anim.SetBool("Walk", false);

                if (enemyPos >= 15f)
                {
                    if (enemyTarget2 == null) {
                        SearchEnemy();

                    }
                }
            }

            if (killOnce)
            {
                if (swordB != null) swordB.enabled = false;
                if (sword2 != null)
                {
                    swordB2.enabled = false;
                }
                }
        }
    }

    /// <summary>
    /// Requires both weapon colliders, which Awake assigns only for the three boss names.
    /// </summary>
    public void ColOff()
    {
        swordB.enabled = false;
        swordB2.enabled = false;
    }

    public float EnemyAttackP()
    {
        return enemyAttackPoint;
    }

    public void GroundHit1()
    {

    }

    public int EnemyLV()
    {
        return enemyLevel;
    }

    public void GroundHit2()
    {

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

    public void Land()
    {

    }

    public void AnimE()
    {

    }

    public void Slash1()
    {

    }
    public void StaminaMinus()
    {

    }

    /// <summary>
    /// Starts JumpS by name, which clears jumpAttack after one second.
    /// </summary>
    public void JumpOff()
    {
        StartCoroutine("JumpS");
    }

    IEnumerator JumpS()
    {
        yield return new WaitForSeconds(1.0f);
        jumpAttack = false;
    }

    /// <summary>
    /// Clears the attack lock, run by Invoke 0.3 s after Fire and 0.6 s after Combo.
    /// </summary>
    public void AttackDelay()
    {
        fireOK = false;
    }

    /// <summary>
    /// RightEnd and LeftEnd both clear the Right and Left animator bools, but each resets only its
    /// own walk flag.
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
            audioSource.PlayOneShot(swordSwingSound);
        }
    }
    /// <summary>
    /// PlayClipAtPoint plays footSound from a temporary source at this position, separate from this
    /// object's AudioSource. The clip must be assigned.
    /// </summary>
    public void FootP()
    {
        AudioSource.PlayClipAtPoint(footSound, transform.position, 1f);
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
    /// Also hides the BossEnemy2 body collider, which is found only when bodyCol is set.
    /// </summary>
    public void BoxOff()
    {
        swordB.enabled = false;
        if (bodyCol != null)
        {
            bodyCollider.enabled = false;
        }
    }
    /// <summary>
    /// Turns on the first weapon collider and, for BossEnemy2, the body collider. It requires
    /// swordB.
    /// </summary>
    public void BoxOn()
    {
        if (gameObject.name == "BigBoss(Clone)")
        {
            Debug.Log("SWORDON");
        }
        swordB.enabled = true;
        if (bodyCol != null)
        {
            bodyCollider.enabled = true;
        }
    }
    /// <summary>
    /// Second-weapon counterpart of BoxOn. It requires swordB2, so it suits only the three boss
    /// names.
    /// </summary>
    public void BoxOn2()
    {
        swordB2.enabled = true;
        if (bodyCol != null)
        {
            bodyCollider.enabled = true;
        }
    }

    public void BackA()
    {
    }

    /// <summary>
    /// Clears attackOK. The next FixedUpdate overwrites it from PlayerAction while a player target
    /// exists.
    /// </summary>
    public void FireDelay()
    {
        attackOK = false;
    }

    public void BoxOff2()
    {
        swordB2.enabled = false;
    }

    void ShieldDelay()
    {
        shieldOK = false;
    }

    /// <summary>
    /// Filled once in Awake and read only by SearchEnemy.
    /// </summary>
    GameObject[] spawnPoints;

    /// <summary>
    /// Makes one random pick per call. The pick is accepted only within 50 units, compared as
    /// squared lengths against 2500 to avoid a square root. A rejected pick leaves the wander
    /// targets unchanged.
    /// </summary>
    void SearchEnemy()
    {
        if (spawnPoints.Length == 0)
        {
            return;
        }

        int i = UnityEngine.Random.Range(0, spawnPoints.Length);

        if (spawnPoints[i] != null)
        {

            if ((transform.position - spawnPoints[i].transform.position).sqrMagnitude <= 50f * 50f)
            {
                aimTarget2 = spawnPoints[i].transform;
                enemyTarget2 = aimTarget2;
            }
        }

    }

    /// <summary>
    /// Points the chase target back at the cached actor. If the actor is null, player becomes null
    /// and the targets keep their old values.
    /// </summary>
    void SearchEnemy2()
    {
        player = actor;
        if (player != null)
        {
            aimTarget = player.transform;
            enemyTarget = aimTarget;
        }

    }

    /// <summary>
    /// Picks the nearest "Enemy"; each search starts from nearDis 0. Range(0, 0) always returns 0,
    /// so the search always runs.
    /// </summary>
    IEnumerator SearchEnemy3()
    {
        // The count is taken once. Inside the loop it is never 0, because the loop would not run
        // over an empty array.
        var enemyCount = GameObject.FindGameObjectsWithTag("Enemy").Length;
        if (UnityEngine.Random.Range(0, 0) == 0)
        {
            nearDis = 0;
            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                if (enemyCount != 0)
                {
                    // A nearDis of 0 means no candidate yet. Each closer enemy then replaces
                    // player, aimTarget and enemyTarget together.
                    tmpDis = Vector3.Distance(enemy.transform.position, this.transform.position);

                    // 가장 가까이에 찾은 경우
                    if ((nearDis == 0) || (nearDis > tmpDis))
                    {
                        nearDis = tmpDis;
                        player = enemy;
                        aimTarget = player.transform;
                        enemyTarget = aimTarget;
                    }
                }
            }
        }
        // After the search, the coroutine only waits 20 s and ends. Each StartCoroutine call runs
        // its own instance.
        yield return new WaitForSeconds(20.0f);
    }

    IEnumerator SearchEnemy4()
    {
        var friendCount = GameObject.FindGameObjectsWithTag("Friend").Length;
        // Range(0, 10) < 4 gives a 40% chance per call to look for the nearest "Friend", stored in
        // friend.
        if (UnityEngine.Random.Range(0, 10) < 4)
        {
            nearDis = 0;
            foreach (GameObject ally in GameObject.FindGameObjectsWithTag("Friend"))
            {
                if (friendCount != 0)
                {
                    tmpDis = Vector3.Distance(ally.transform.position, this.transform.position);
                    // Measured again for every ally, so it ends as the last actor distance taken
                    // in the loop.
                    if (actor != null) playerDistance = Vector3.Distance(actor.transform.position, this.transform.position);

                    // 가장 가까이에 찾은 경우
                    if ((nearDis == 0) || (nearDis > tmpDis))
                    {
                        nearDis = tmpDis;
                        friend = ally;
                    }
                }
            }
        }

        yield return new WaitForSeconds(20.0f);

        // Twenty seconds later the targets are cleared. For an Enemy-tagged object, FixedUpdate
        // then reassigns the actor on the next step.
        player = null;
        aimTarget = null;
        enemyTarget = null;
    }

    protected virtual void UpdateAIStates()
    {
        if (killOnce)
        {
            anim.CrossFade("Death", 0.2f);
            return;
        }
        // With a target and backMove off, control goes to UpdateFollow. With no target, only the
        // agent speed is set to runSpeed.
        if (enemyTarget == null || !backMove)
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


        // A Friend with no player starts another SearchEnemy3 on each call.
        if (player == null && gameObject.tag == "Friend")
        {
            StartCoroutine("SearchEnemy3");
        }
    }

    protected virtual void UpdateFollow()
    {
        if (killOnce)
        {
            anim.CrossFade("Death", 0.2f);
            return;
        }

        // Stops early without a target, while backing off, with the agent disabled, or after
        // death.
        if (enemyTarget == null || backMove || navMeshAgent.enabled == false || deathOK) 
        {
            return;
        }
        // Unlike the turn in FixedUpdate, this rotation keeps the height difference, so the body
        // can pitch toward a higher or lower target.
        Quaternion rotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateSpeed);

        distance = Vector3.Distance(transform.position, enemyTarget.position);

        // Speed tiers: up to 5 units walk, up to 7 run, up to 11 sprint. Beyond 11 the previous
        // speed is kept.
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

        // A Friend following the player object, or an Enemy targeting a "Dummy", returns here
        // without attacking.
        if (player != null)
        {
            var playerObj = GameObject.FindGameObjectWithTag("Player");
            if (gameObject.tag == "Friend")
            {
                if (player == playerObj)
                {
                    return;
                }
            }

            if (gameObject.tag == "Enemy")
            {
                if (player.tag == "Dummy")
                {
                    return;
                }
            }

        }



        UpdateAttack();

        if (player == null)
        {
            if (gameObject.tag == "Friend")
            {
                StartCoroutine("SearchEnemy3");
            }
        }
    }

    /// <summary>
    /// One roll from 0 to 104 picks the action. Under 80 is Fire (about 76%). 80–84 is a back
    /// dodge, only within 2 units. 85–89 is a right dodge. 90–94 does nothing. 95–99 is a left
    /// dodge. 100 and above is a reactive dodge while the player attacks.
    /// </summary>
    protected virtual void UpdateAttack()
    {

        if (killOnce)
        {
            anim.CrossFade("Death", 0.2f);
            return;
        }

        // No action is taken during a side walk or without a target.
        if (enemyTarget == null || leftWalk || rightWalk)
        {
            return;
        }
        distance = Vector3.Distance(transform.position, enemyTarget.position);

        int AttackCh = UnityEngine.Random.Range(0, 105);
        if (AttackCh < 80)
        {
            if (fireOK == false && dodgeOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
            {
                anim.SetBool("Walk", false);
                fireOK = true;
                anim.SetTrigger("Fire");
                // At a 0.02 s step, the 0.3 s lock blocks about 15 steps. After that, Fire can
                // trigger again on the next winning roll.
                Invoke("AttackDelay", 0.3f);
            }
        }
        if (AttackCh >= 80 && AttackCh < 85)
        {
            if (dodgeOK == false && distance < 2f && fireOK == false && shieldOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
            {
                anim.SetBool("Walk", false);
                dodgeOK = true;
                walkOK = false;
                anim.SetTrigger("Dodge");
                Invoke("DodgeDelay", 0.4f);
            }
        }
        if (AttackCh >= 85 && AttackCh < 90)
        {
            if (shieldOK == false && fireOK == false && dodgeLOK == false && dodgeOK == false && dodgeROK == false && foward == false)
            {
                anim.SetBool("Walk", false);
                dodgeROK = true;
                walkOK = false;
                anim.SetBool("Walk", false);
                anim.SetTrigger("DodgeR");
                Invoke("DodgeDelayR", 0.4f);
            }
        }
        if (AttackCh >= 95 && AttackCh < 100)
        {
            if (shieldOK == false && fireOK == false && dodgeLOK == false && dodgeOK == false && dodgeROK == false && foward == false)
            {
                anim.SetBool("Walk", false);
                dodgeLOK = true;
                walkOK = false;
                anim.SetTrigger("DodgeL");
                Invoke("DodgeDelayL", 0.4f);
            }
        }

        if (AttackCh >= 100)
        {
            // avoid values 1, 2 and 3 pick the back, left and right dodge. The other seven values
            // out of 10 do nothing, so each reactive dodge has a 1 in 10 chance within this range.
            var avoid = UnityEngine.Random.Range(0, 10);
            if (attackOK == true && avoid == 1)
            {
                if (dodgeOK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false)
                {
                    anim.SetBool("Walk", false);
                    dodgeOK = true;
                    walkOK = false;
                    anim.SetTrigger("Dodge");
                    Invoke("DodgeDelay", 0.4f);
                }
            }
            if (attackOK == true && avoid == 2)
            {
                if (dodgeLOK == false && shieldOK == false && fireOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                 {
                    anim.SetBool("Walk", false);
                    dodgeLOK = true;
                    walkOK = false;
                    anim.SetTrigger("DodgeL");
                    Invoke("DodgeDelayL", 0.4f);
                 }
                
            }
            if (attackOK == true && avoid == 3)
            {
                if (dodgeROK == false && shieldOK == false && fireOK == false && dodgeLOK == false && dodgeOK == false && foward == false)
                {
                    anim.SetBool("Walk", false);
                    dodgeROK = true;
                    walkOK = false;
                    anim.SetTrigger("DodgeR");
                    Invoke("DodgeDelayR", 0.4f);
                }

            }
        }

        // A separate 10 in 1050 roll (about 0.95% per call) lunges forward when the target is
        // between 2.5 and 10 units away and no action lock is set.
        var lungeChance = UnityEngine.Random.Range(0, 1050);
        if(lungeChance < 10)
        {
            if(foward == false && fireOK == false && shieldOK == false && distance > 2.5f && distance < 10f && dodgeLOK == false && dodgeROK == false && dodgeOK == false)
            {
                foward = true;
                anim.SetTrigger("Foward");
                Invoke("FowardDelay", 0.4f);
            }
           
        }

   }


    /// <summary>
    /// Ends the shield state. The shield collider is switched off only on Enemy-tagged objects that
    /// have one.
    /// </summary>
    public void ShieldE()
    {
        shieldOK = false;
        if (gameObject.tag == "Enemy")
        {
            if (shieldB != null)
            {
                shieldB.enabled = false;
            }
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

    void DodgeDelay()
    {
        dodgeOK = false;
    }

    public bool Shield()
    {
        return shieldOK;
    }

    /// <summary>
    /// A dead Enemy only replays the death fade. The damage branches are checked in order, and
    /// damageOnce lets at most one of them apply per contact.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (this.gameObject.CompareTag("Enemy"))
        {
            if (killOnce)
            {
                anim.CrossFade("Death", 0.2f);
                return;
            }
        }

        // A player sword hit passes playerAP unchanged to TakeDamage. It is blocked while shieldOK
        // is set.
        if (other.gameObject.CompareTag("SwordP") && !damageOnce && !shieldOK)
        {
            damageOnce = true;
            GetComponent<EnemyAI.EnemyHealth>().TakeDamage(other.transform.position, other.transform.position, playerAP, other, null);
            Invoke("DamageDelay", 0.15f);
        }

        if (other.gameObject.tag == "Magic1" && !damageOnce && !shieldOK)
        {
            damageOnce = true;
            anim.CrossFade("damage_A", 0.2f);

            // Magic damage is the magic attack minus defence. For example, 30 - 8 = 22. The
            // projectile is destroyed on contact.
            GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(transform.position, transform.position, (playerAP2 - enemyDP), null, null);
            Destroy(other.gameObject);
            Invoke("DamageDelay", 0.2f);
        }

        if(other.gameObject.tag == "Claw1" && !damageOnce)
        {
            damageOnce = true;
            // Claw hits scale the player attack and then subtract defence. For example, playerAP
            // 50 with enemyDP 5 gives 5 for Claw1, 15 for Claw2 and 25 for Claw3. These three
            // branches do not check shieldOK.
            GetComponent<EnemyAI.EnemyHealth>().TakeDamage(transform.position, transform.position, (playerAP * 0.2f) - enemyDP, other, null);
            Invoke("DamageDelay", 0.2f);
        }

        if (other.gameObject.tag == "Claw2" && !damageOnce)
        {
            damageOnce = true;
            GetComponent<EnemyAI.EnemyHealth>().TakeDamage(transform.position, transform.position, (playerAP * 0.4f) - enemyDP, other, null);
            Invoke("DamageDelay", 0.2f);
        }

        if (other.gameObject.tag == "Claw3" && !damageOnce)
        {
            damageOnce = true;
            GetComponent<EnemyAI.EnemyHealth>().TakeDamage(transform.position, transform.position, (playerAP * 0.6f) - enemyDP, other, null);
            Invoke("DamageDelay", 0.2f);
        }

    }

    private void OnCollisionEnter(Collision collision)
    {
    }

    private void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag == "SwordP" && !damageOnce && !shieldOK)
        {
          
            damageOnce = true;
            // For example, playerAP 50 and enemyDP 5 give (50 - 5) * 0.2 = 9. The particle's
            // parent object is destroyed, so the particle system must have a parent.
            GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(transform.position, transform.position, ((playerAP -enemyDP) *0.2f), null, null);
            Destroy(other.gameObject.transform.parent.gameObject);
            Invoke("DamageDelay", 0.2f);

        }


    }
    /// <summary>
    /// Clears the hit lock immediately instead of waiting for DamageDelay.
    /// </summary>
    public void DamageOff()
    {
        damageOnce = false;
    }

    public void DamageDelay()
    {
        damageOnce = false;
    }

    public BoxCollider ShieldB()
    {
        return shieldB;
    }

    /// <summary>
    /// The hit makes the sword's owner (Rooter) the new chase target and switches that sword
    /// collider off, so one swing registers once. The hit position is the body's current one.
    /// </summary>
    public void EnemyHit2(Vector3 other2, GameObject other)
    {
        Debug.Log("HITHIT");
        killOnce = ene.KillOnce();
        if (killOnce)
        {
            anim.CrossFade("Death", 0.2f);
            return;
        }
        if (!damageOnce)
        {
              damageOnce = true;
                // The hitting object must carry a SwordCollider and a MeshCollider. For example,
                // playerAP 40 passes 40 to TakeDamage with no defence subtracted.
                var swordC = other.gameObject.GetComponent<SwordCollider>();
            player = swordC.Rooter();
            swordC.Off();
            enemyTarget = player.transform;
            GetComponent<EnemyAI.EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP * damageMG, other.gameObject.GetComponent<MeshCollider>(), null);
            Invoke("DamageDelay", 0.2f);
        }

    }
}
