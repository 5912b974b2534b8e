/*
 * Drives one AI character per component, tagged either "Enemy" or "Friend". Update reads the game
 * state from GameManager, picks a target among the player, allies, enemies and dummy waypoints,
 * and walks toward it with Vector3.MoveTowards. It then hands control to UpdateAIStates,
 * UpdateFollow and UpdateAttack, which roll random numbers to fire Animator triggers for attacks,
 * shield, dodges and sidesteps. Flags such as fireOK, shieldOK, dodgeOK, rightWalk and leftWalk
 * are shared between these per-frame methods, the timed Invoke callbacks that clear them, and
 * public setters. Three coroutines also assign targets and wipe them after 10 or 20 seconds.
 * OnTriggerEnter turns sword hits into EnemyHealth damage, halved while shielding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Aura2API;
using EnemyAI;
using System;
using TMPro;

/// <summary>
/// This controller controls movements of a character, which is
/// AI-controlled and controlled with Animator.
/// </summary>
public class EnemyA : MonoBehaviour
{
    private AudioSource audioSource;
    private Animator anim;
    /// <summary>
    /// Transform that UpdateFollow and UpdateAttack act on; both do nothing while it is null.
    /// </summary>
    private Transform enemyTarget;
    /// <summary>
    /// Current target object: the player, an ally, an enemy or a dummy, depending on the tag and
    /// the branch that set it last.
    /// </summary>
    private GameObject player;
    /// <summary>
    /// Set true when a Fire or Combo trigger starts and cleared in AttackDelay; while true, new
    /// attacks, the shield and dodges are blocked and the walk animation is switched off. Allies
    /// read it through FireOK.
    /// </summary>
    private bool fireOK = false;
    private float distance;
    /// <summary>
    /// While true, a non-Friend shows shieldP and takes halved damage. A shielded hit, ShieldE,
    /// ShieldDelay or SBoxOff clears it.
    /// </summary>
    private bool shieldOK;
    /// <summary>
    /// When true, UpdateAIStates and UpdateFollow skip following.
    /// </summary>
    private bool backMove = false;
    private GameObject gameManager;
    private GameManager manager;
    /// <summary>
    /// Only set by Targeting and TargetOff and only read by ThisTarget.
    /// </summary>
    private bool targetEnemy;
    /// <summary>
    /// Speed in units per second for every MoveTowards step in this class, whether chasing,
    /// sidestepping or backing off.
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
    private float sprintStepLength = 1.0f;
    [SerializeField]
    private float stepInterval = 5f;
    [SerializeField]
    private float rotateSpeed = 5f;
    [SerializeField]
    private bool canCrouch = true;
    [SerializeField]
    private float crouchSpeed = 1.5f;
    [SerializeField]
    private float crouchStepLength = 2.0f;
    [SerializeField]
    private float changePositionDelay = 3f;
    [SerializeField]
    private float stoppingFollowDistance = 3f;
    [SerializeField]
    private float followWalkDistance = 5f;
    [SerializeField]
    private float followRunDistance = 7f;
    [SerializeField]
    private float followSprintDistance = 11f;
    /// <summary>
    /// Both shooting distances are overwritten in Update with 15 and 0, so the Inspector values
    /// only hold until the first active frame.
    /// </summary>
    [SerializeField]
    private float maxShoothingDistance = 10f;
    [SerializeField]
    private float minShoothingDistance = 3f;
    private float attackPoint = 10f;
    public AudioClip swordSwingSound;
    public AudioClip blockSound;
    public AudioClip kickSound;

    /// <summary>
    /// shieldP is the shield visual, switched on and off in Update to follow shieldOK.
    /// </summary>
    public GameObject smokeEffect;
    public GameObject bladeEffect;
    public AudioClip dodgeSound;
    public GameObject shieldP;

    /// <summary>
    /// Prefab spawned at firePoint by FireBlade and FireBlade2.
    /// </summary>
    public GameObject fireBlade;
    public GameObject damageNumber1 = null;
    public GameObject damageNumber2 = null;
    /// <summary>
    /// Copied from GameManager static fields on every active frame.
    /// </summary>
    private float playerAP;
    private float playerDP;
    /// <summary>
    /// Hit latch: once a hit is applied, later trigger contacts are ignored until DamageOff or
    /// DamageDelay resets it.
    /// </summary>
    private bool damageOnce = false;

    /// <summary>
    /// Weapon colliders, enabled only during swings through BoxOn and BoxOn2, so a touch only deals
    /// damage while they are on.
    /// </summary>
    GameObject sword;
    BoxCollider swordB;
    GameObject sword2;
    BoxCollider swordB2;
    /// <summary>
    /// SBoxOn and SBoxOff only change shieldOK when this is non-null; ShieldB hands it out.
    /// </summary>
    BoxCollider shieldB;
    private bool gameBegin;
    /// <summary>
    /// While true, UpdateFollow returns before rotating or attacking.
    /// </summary>
    private bool deathOK = false;
    private bool walkOK = false;
    /// <summary>
    /// While true, the Fire roll in UpdateAttack can't start; BreakOff and BreakDelay clear it.
    /// </summary>
    private bool breakOn;
    private bool dodgeOK = false;

    /// <summary>
    /// Scratch values for the nearest-object scans in SearchEnemy and SearchEnemy3; 0 in nearDis
    /// means nothing has been chosen yet.
    /// </summary>
    private float nearDis = 0;
    private float tmpDis = 0;
    private Transform aimTarget;

    /// <summary>
    /// Attack value used for realDamage in Update.
    /// </summary>
    private float attackPoint2;

    private bool gameOver;
    /// <summary>
    /// Dummy waypoint chosen by SearchEnemy, followed only when the player is 600 or more away.
    /// </summary>
    private Transform aimTarget2;
    private Transform enemyTarget2;
    /// <summary>
    /// Sidestep state. While one of these flags is set, Update moves toward rightPos or leftPos and
    /// skips targeting and attacks until RightEnd or LeftEnd clears it.
    /// </summary>
    private bool rightWalk = false;
    private bool leftWalk = false;
    Vector3 rightPos;
    Vector3 leftPos;

    /// <summary>
    /// While true, Update pushes the character 0.06 units forward per frame; FowardDelay clears it.
    /// </summary>
    private bool foward = false;
    /// <summary>
    /// Enemies copy PlayerAction.AttackOK and allies copy their target's FireOK. It gates the side
    /// dodges and both combos in UpdateAttack.
    /// </summary>
    private bool attackOK;
    /// <summary>
    /// Sideways dodge flags; Update slides the body 22.5 units per second along transform.right
    /// while one is set.
    /// </summary>
    private bool dodgeLOK = false;
    private bool dodgeROK = false;

    SphereCollider footB;
    private bool killOnce;
    /// <summary>
    /// Object tagged "Player", looked up again on each active frame.
    /// </summary>
    private GameObject actor;
    /// <summary>
    /// Reused for several distances in one frame (to the player, to the current target), so its
    /// value depends on the last branch that wrote it.
    /// </summary>
    private float playerDistance;
    private GameObject friend;
    private float friendDistance;
    private Transform friendTransform;
    private float realDamage;
    /// <summary>
    /// Attack value of the sword's owner, read at the moment of a BSword hit.
    /// </summary>
    private float enemyAttackPoint;
    private GameObject firePoint;
    private float enemyDP;
    /// <summary>
    /// Integer Random.Range excludes its upper bound, so this is 0 to 4.
    /// </summary>
    private int weakNumber;
    private GameObject damagePosition;

    /// <summary>
    /// Caches components and weapon colliders. Update reads manager, anim and audioSource without
    /// null checks, so this must have run first.
    /// </summary>
    protected virtual void Start()
    {
        damagePosition = GameObject.FindGameObjectWithTag("MainCamera").transform.Find("Cube").gameObject;
        // Example: Range(0, 5) can return 0, 1, 2, 3 or 4.
        weakNumber = UnityEngine.Random.Range(0, 5);

        // Allies get no firePoint, so FireBlade and FireBlade2 only work on non-Friend objects.
        if (this.gameObject.tag != "Friend")
        {
            firePoint = transform.Find("firePoint").gameObject;
        }


        // Hidden at spawn; Update shows it only while shieldOK is true.
        shieldP.SetActive(false);
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        anim = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();

        // The sword path depends on the exact clone name of each prefab. Other enemy prefabs leave
        // swordB null.
        if(this.gameObject.name == "EnemyAngel(Clone)")
        {
            sword = transform.Find("000/root/Hips/Spine/Spine1/Spine2/Neck/RightShoulder/RightArm/RightForeArm/RightHand/Sword").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;
        }

        // This prefab and Archangel carry a second weapon collider in swordB2, which BoxOn2 and
        // BoxOff2 toggle.
        if (this.gameObject.name == "EnemyAngel2(Clone)")
        {
            sword = transform.Find("000/root/Hips/Spine/Spine1/Neck/RightShoulder/RightArm/RightForeArm/RightHand/Sword").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;

            sword2 = transform.Find("000/root/Hips/Spine/Spine1/Neck/LeftShoulder/LeftArm/LeftForeArm/LeftHand/Sword2").gameObject;
            swordB2 = sword2.GetComponent<BoxCollider>();
            swordB2.enabled = false;
        }

        if (this.gameObject.name == "Archangel(Clone)")
        {
            sword = transform.Find("000/root/Hips/Spine/Spine1/Neck/RightShoulder/RightArm/RightForeArm/RightHand/Cube").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;

            sword2 = transform.Find("000/root/Hips/Spine/Spine1/Neck/LeftShoulder/LeftArm/LeftForeArm/LeftHand/Cube").gameObject;
            swordB2 = sword2.GetComponent<BoxCollider>();
            swordB2.enabled = false;
        }

        // Allies use a different rig hierarchy. An object that matched a name above and is also
        // tagged Friend ends with this sword.
        if(this.gameObject.tag == "Friend")
        {
            sword = transform.Find("root/pelvis/spine_01/spine_02/spine_03/clavicle_r/upperarm_r/lowerarm_r/hand_r/weapon_hand_r/Sword").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            swordB.enabled = false;
        }
    }

    public void AnimE()
    {

    }

    /// <summary>
    /// Runs the whole per-frame AI. It gates on game state, refreshes stats and flags, clamps
    /// height, handles sidesteps, chooses a target by tag and distance, moves, and then calls
    /// UpdateAIStates.
    /// </summary>
    private void Update()
    {

        // Nothing below runs before the game starts or after game over.
        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();

        if(!gameBegin || gameOver)
        {
            return;
        }

        // An enemy reads whether the player is attacking; this feeds attackOK, which enables
        // dodges and combos.
        if (this.gameObject.tag == "Enemy")
        {
            GameObject playerO = GameObject.FindGameObjectWithTag("Player");
            if (playerO != null)
            {
                PlayerAction playerA = playerO.GetComponent<PlayerAction>();
                attackOK = playerA.AttackOK();
            }
        }


        // An ally reads FireOK of its current target, only when that target has an EnemyA.
        if (this.gameObject.tag == "Friend" && player != null)
        {
            EnemyA enemy= player.GetComponent<EnemyA>();
            if(enemy != null)
            {
                attackOK = enemy.FireOK();
            }
        }

        // Floor of 5 on damage. Example: attackPoint2 12 against playerDP 15 gives -3, so
        // realDamage becomes 5. playerDP here still holds the previous frame's value, because it
        // is refreshed just below.
        realDamage = attackPoint2 - playerDP;
        if(realDamage <= 0)
        {
            realDamage = 5;
        }

        EnemyHealth killCheck = GetComponent<EnemyHealth>();

        killOnce = killCheck.KillOnce();
        playerDP = GameManager.currentDefensePoint;
        playerAP = GameManager.totalAttackPoint;

        // A killed character disables its weapon colliders so its swings stop dealing damage.
        if (killOnce)
        {
            if (swordB != null)
            {
                swordB.enabled = false;
            }
            if(sword2 != null)
            {
                swordB2.enabled = false;
            }
        }

        // The second check also stops the AI on a stage clear, which the first check doesn't
        // cover.
        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();
        bool clearOK = manager.ClearOK();
        killOnce = killCheck.KillOnce();


        if (!gameBegin || gameOver || clearOK)
        {
            return;
        }

        // Allies never toggle shieldP; for others it mirrors shieldOK every frame.
        if (this.gameObject.tag != "Friend")
        {
            if (shieldOK)
            {
                shieldP.SetActive(true);
            }
            else
            {
                shieldP.SetActive(false);
            }
        }

        // A dead character sets the Death trigger on every frame and skips all movement and
        // targeting.
        if (killOnce)
        {
            anim.SetTrigger("Death");
        }
        else
        {
            //敵A（毒）のレベル当たり判定なし対策
            if (this.gameObject.tag == "Enemy")
            {
                // Example: an enemy at y 180 is lifted to y 200 in the same frame.
                if (transform.position.y <= 200f)
                {
                    Vector3 tmpP = transform.position;
                    tmpP.y = 200f;
                    transform.position = tmpP;
                }
            }


            //敵A（風・水）のマップ外対策
            if (transform.position.y >= 400f)
            {
                // Clamps any character at y 400; for a y of 420, y becomes 400 before the sidestep
                // checks.
                Vector3 tmpP = transform.position;
                tmpP.y = 400f;
                transform.position = tmpP;
            }

            //右に回り込み
            if (rightWalk)
            {
                // Position only changes between heights 250 and 450. Outside that band the
                // character still turns and animates but doesn't move.
                if (transform.position.y < 450 && transform.position.y > 250)
                {
                    transform.position = Vector3.MoveTowards(transform.position, rightPos, walkSpeed * Time.deltaTime);
                }
                if (player != null)
                {
                    transform.LookAt(player.transform);
                }
                anim.SetBool("Right", true);
                // One end call is scheduled per circling walk, so it ends 2 seconds after its
                // first frame.
                if (!IsInvoking("RightEnd")) Invoke("RightEnd", 2f);
            }

            //左に回り込み
            if (leftWalk)
            {
                if (transform.position.y < 450 && transform.position.y > 250)
                {
                    transform.position = Vector3.MoveTowards(transform.position, leftPos, walkSpeed * Time.deltaTime);
                }
                if (player != null)
                {
                    transform.LookAt(player.transform);
                }
                anim.SetBool("Left", true);
                // Ends the left sidestep two seconds after it starts, scheduled once as with
                // RightEnd.
                if (!IsInvoking("LeftEnd")) Invoke("LeftEnd", 2f);
            }

            //右左回り込みアニメーション貫通
            if (rightWalk || leftWalk)
            {
                // While sidestepping, the frame ends here, so targeting, following and
                // UpdateAIStates wait until RightEnd or LeftEnd clears the flag.
                return;
            }


            //ターゲットの距離測定
            actor = GameObject.FindGameObjectWithTag("Player");
            // playerDistance keeps its last value when no Player exists.
            if (actor != null)
            {
                playerDistance = Vector3.Distance(actor.transform.position, transform.position);
            }
            // Finds one object tagged Friend; when there are several, which one comes back is not
            // defined by this code.
            friend = GameObject.FindGameObjectWithTag("Friend");
            if (friend != null)
            {
                friendTransform = friend.transform;
            }


            //目標が無いとき、プレイヤーをターゲットにするとき以外は役割を持たない
            if (((enemyTarget == null && this.gameObject.tag == "Enemy" && enemyTarget2 == null) || (aimTarget == null && this.gameObject.tag == "Enemy" && enemyTarget2 == null)
                || (player == null && this.gameObject.tag == "Enemy" && enemyTarget2 == null)) )
            {
                // The search restarts on every frame while the condition holds, replacing the one
                // still running, so only the latest clears player and its targets 20 seconds later.
                StopCoroutine("SearchEnemy2");
                // Restarted with the same name string, so StopCoroutine can stop the previous run.
                StartCoroutine("SearchEnemy2");
            }

            //プレイヤーが倒されたとき味方もターゲットを再検索する
            if ((this.gameObject.tag == "Friend" && player == null) || (this.gameObject.tag == "Friend" && enemyTarget == null))
            {
                // An ally with no target object or transform restarts its timed search every frame
                // until one is set.
                StopCoroutine("SearchEnemy3");
                StartCoroutine("SearchEnemy3");
            }

            //味方の近くにターゲットがいるとき優先する
            if(this.gameObject.tag == "Enemy" && player != null && friend != null)
            {
                
                // An enemy whose target is already a Friend locks onto the found ally when it is
                // within 60.
                friendDistance = Vector3.Distance(friend.transform.position, transform.position);

                if (player.tag == "Friend" && friendDistance < 60f)
                {
                    aimTarget = friendTransform;
                    enemyTarget = aimTarget;
                    transform.LookAt(enemyTarget.position);
                }
            }



            //プレイヤーに攻撃できる位置にいなかったら近づくか、捜索モードに移行する
            if (player != null)
            {

                // Target choice for enemies runs only while some target object is held.
                if(this.gameObject.tag != "Friend")
                {
                    //味方の近くにターゲットがいるとき優先する
                    if (friend != null)
                    {
                        // Any ally within 10 overrides other choices and drops the dummy waypoint.
                        friendDistance = Vector3.Distance(friend.transform.position, transform.position);

                        if(friendDistance < 10f)
                        {
                            aimTarget2 = null;
                            enemyTarget2 = null;
                            player = friend;
                            aimTarget = friendTransform;
                            enemyTarget = aimTarget;
                            transform.LookAt(enemyTarget.position);
                        }
                    }
                    if (actor != null)
                    {
                        playerDistance = Vector3.Distance(actor.transform.position, transform.position);
                    }

                    // With no ally in the scene, the player is chased once within 100.
                    if (friend == null && playerDistance < 100f)
                    {
                        aimTarget2 = null;
                        enemyTarget2 = null;
                        player = actor;
                        aimTarget = player.transform;
                        enemyTarget = aimTarget;
                        transform.LookAt(enemyTarget.position);

                        if (transform.position.y < 450 && transform.position.y > 250)
                        {
                            transform.position = Vector3.MoveTowards(transform.position, enemyTarget.position, walkSpeed * Time.deltaTime);
                        }                        
                    }



                    //味方の方が近い場合は味方をターゲット
                    if (friend != null)
                    {
                        // Compares the two distances. Example: player at 30 and ally at 50 picks
                        // the player; player at 60 and ally at 50 picks the ally.
                        if (actor != null && playerDistance < friendDistance && playerDistance < 100f)
                        {
                            aimTarget2 = null;
                            enemyTarget2 = null;
                            player = actor;
                            aimTarget = player.transform;
                            enemyTarget = aimTarget;
                            transform.LookAt(enemyTarget.position);
                            if (transform.position.y < 450 && transform.position.y > 250)
                            {
                                transform.position = Vector3.MoveTowards(transform.position, enemyTarget.position, walkSpeed * Time.deltaTime);
                            }
                        }

                        //プレイヤーの方が近い場合はプレイヤーをターゲット
                        if (playerDistance > friendDistance && friendDistance < 100f)
                        {
                            aimTarget2 = null;
                            enemyTarget2 = null;
                            player = friend;
                            aimTarget = player.transform;
                            enemyTarget = aimTarget;
                            transform.LookAt(enemyTarget.position);
                        }
                    }

                    // Within 1.5 the walk animation stops. Otherwise a 9 in 10 roll turns it on
                    // this frame.
                    if(playerDistance <= 1.5f)
                    {
                        anim.SetBool("Walk", false);
                    }
                    else if(UnityEngine.Random.Range(0, 10) != 0)
                    {
                        walkOK = true;
                        anim.SetBool("Walk", true);
                    }



                    // Chases the chosen target directly in the range 1.5 to 100. Between 100 and
                    // 600 neither this branch nor the one below runs.
                    if (playerDistance > 1.5f && player != null && playerDistance < 100f)
                    {
                        aimTarget = player.transform;
                        enemyTarget = aimTarget;
                        anim.SetBool("Walk", true);
                        transform.LookAt(enemyTarget.position);
                        transform.position = Vector3.MoveTowards(transform.position, enemyTarget.position, walkSpeed * Time.deltaTime);
                    }


                    
                    else if (playerDistance >= 600f)
                    {
                        // At 600 or more, the direct target is dropped and the enemy walks to a
                        // dummy waypoint instead.
                        aimTarget = null;
                        enemyTarget = null;
                        if(enemyTarget2 == null)
                        {
                            // A new search starts only while no waypoint is held.
                            StartCoroutine("SearchEnemy");
                        }
                        enemyTarget2 = aimTarget2;
                        anim.SetBool("Walk", true);

                        if(enemyTarget2 != null)
                        {
                            transform.LookAt(enemyTarget2.position);
                            transform.position = Vector3.MoveTowards(transform.position, enemyTarget2.position, walkSpeed * Time.deltaTime);
                            // Within 1 of the waypoint, it is released so a later search can
                            // choose again.
                            if(Vector3.Distance(transform.position,enemyTarget2.position) < 1f)
                            {
                                aimTarget2 = null;
                                enemyTarget2 = null;
                            }
                        }
                    }
                    
                }
            }


            if (this.gameObject.tag == "Enemy")
            {
                //回避行動
                if (dodgeLOK)
                {
                    // The left dodge moves along -transform.right. At 60 fps that is about 0.375
                    // units per frame for the 1.3 seconds before DodgeDelayL clears it.
                    transform.position -= transform.right * 22.5f * Time.deltaTime;
                }

                if (dodgeROK)
                {
                    transform.position += transform.right * 22.5f * Time.deltaTime;
                }


                
            }

            //味方AIの追従挙動
            if (player != null && this.gameObject.tag == "Friend")
            {
                
                // Ally behaviour. One branch chases an enemy target while staying near the player;
                // the other follows the player and looks for nearby enemies.
                if (player != null)
                {
                    playerDistance = Vector3.Distance(player.transform.position, transform.position);

                    if (player != null)
                    {
                        // Closes on the current target only between 4 and 80 away.
                        if (playerDistance < 80f && playerDistance > 4f)
                        {
                            transform.LookAt(enemyTarget.position);
                            transform.position = Vector3.MoveTowards(transform.position, enemyTarget.position, walkSpeed * Time.deltaTime);
                        }

                    }

                    // Ally busy with a non-player target; distances here are measured to the
                    // player.
                    if (player != actor && actor != null)
                    {
                        playerDistance = Vector3.Distance(actor.transform.position, transform.position);

                        // Stops walking once the player is within 8.
                        if (playerDistance <= 8f)
                        {
                            walkOK = false;
                            anim.SetBool("Walk", false);
                        }

                        if (playerDistance < 80f && playerDistance > 4f && enemyTarget != null)
                        {
                            transform.LookAt(enemyTarget.position);
                            anim.SetBool("Walk", true);
                            transform.position = Vector3.MoveTowards(transform.position, enemyTarget.position, walkSpeed * Time.deltaTime);
                        }

                        // At 80 or more from the player, the ally gives up its target and returns
                        // to the player.
                        if (playerDistance >= 80f)
                        {
                            player = actor;
                            aimTarget = actor.transform;
                            enemyTarget = aimTarget;
                            transform.position = Vector3.MoveTowards(transform.position, enemyTarget.position, walkSpeed * Time.deltaTime);
                        }

                        // A player between 4 and 8 away takes over as the ally's target.
                        GameObject player2 = GameObject.FindGameObjectWithTag("Player");
                        if (player2 != null)
                        {
                            float player2Distance = Vector3.Distance(player2.transform.position, transform.position);
                            if (player2Distance < 8f && player2Distance > 4f)
                            {
                                player = null;
                                aimTarget = null;
                                enemyTarget = null;
                                player = player2;
                                aimTarget = player.transform;
                                enemyTarget = aimTarget;
                            }
                        }
                    }

                    // Ally following the player: it stands still within 13 and walks toward the
                    // player from 6 to 80.
                    if (player == actor)
                    {
                        playerDistance = Vector3.Distance(player.transform.position, transform.position);
                        if (playerDistance <= 13f)
                        {
                            walkOK = false;
                            anim.SetBool("Walk", false);
                        }

                        else if (playerDistance > 80f && playerDistance > 6f)
                        {
                            walkOK = true;
                            anim.SetBool("Walk", true);
                            player = actor;
                            aimTarget = actor.transform;
                            enemyTarget = aimTarget;
                            transform.position = Vector3.MoveTowards(transform.position, enemyTarget.position, walkSpeed * Time.deltaTime);
                        }

                        if (playerDistance < 80f && playerDistance > 6f)
                        {
                            anim.SetBool("Walk", true);
                            transform.LookAt(enemyTarget.position);
                            transform.position = Vector3.MoveTowards(transform.position, enemyTarget.position, walkSpeed * Time.deltaTime);
                        }



                        // Every enemy is tested and each match overwrites the target, so the last
                        // matching enemy in the array wins, not the nearest. Example: enemies at
                        // 40 and 20 in that order with the player at 10 both pass the 0.5 to 80
                        // test, and the one at 20 is kept.
                        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                        {
                            float enemyDistance = Vector3.Distance(enemy.transform.position, transform.position);
                            if (enemyDistance < playerDistance || (enemyDistance > 0.5f && enemyDistance < 80f))
                            {
                                player = enemy;
                                aimTarget = player.transform;
                                enemyTarget = aimTarget;
                            }
                        }
                    }
                }
            }

            if (this.gameObject.tag == "Friend")
            {
                // Missing any of the three target references starts another ally search.
                if (player == null || aimTarget == null || enemyTarget == null)
                {
                    StartCoroutine("SearchEnemy3");
                }
            }

            maxShoothingDistance = 15;
            minShoothingDistance = 0;

            // Guards against the character targeting its own transform.
            if (enemyTarget == this.gameObject.transform)
            {
                enemyTarget = null;
            }

            // Attacking or shielding cancels the walk animation before the attack logic runs.
            if (fireOK || shieldOK)
            {
                anim.SetBool("Walk", false);
            }

            // Follow and attack decisions run last, on the target chosen above.
            UpdateAIStates();
           
            if (foward == true)
            {

                // 0.06 units per frame, so the distance covered depends on frame rate.
                transform.position = transform.position + transform.forward * 0.06f;//敵前進ロジック

            }

            // Hides the shield visual again when the shield has ended during this frame.
            if(shieldOK == false)
            {
                shieldP.SetActive(false);
            }

            //盾展開時に武器非表示
            if(killOnce && shieldOK)
            {
                swordB.enabled = false;
                
                if(sword2 != null)
                {
                    swordB2.enabled = false;
                }
                
            }
        }
    }

    /// <summary>
    /// Targeting and TargetOff only flip the flag that ThisTarget reports.
    /// </summary>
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

    /// <summary>
    /// Clears angular velocity every physics step so collisions can't leave the body spinning. It
    /// needs a Rigidbody on the same object.
    /// </summary>
    private void FixedUpdate()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.angularVelocity = Vector3.zero;
    }

    public void Slash1()
    {
    }

    /// <summary>
    /// Spawns a blade at firePoint that is destroyed after 1.3 seconds; FireBlade2 does the same
    /// with 3.5 seconds.
    /// </summary>
    public void FireBlade()
    {
        Destroy(Instantiate(fireBlade, firePoint.transform.position, firePoint.transform.rotation),1.3f);
    }

    public void FireBlade2()
    {
        Destroy(Instantiate(fireBlade, firePoint.transform.position, firePoint.transform.rotation), 3.5f);
    }

    public void StaminaMinus()
    {

    }

    /// <summary>
    /// Clears both direction bools so the Animator leaves either sidestep pose, but resets only
    /// rightWalk.
    /// </summary>
    void RightEnd()
    {
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        rightWalk = false;
    }

    /// <summary>
    /// Mirror of RightEnd: both bools are cleared, only leftWalk is reset.
    /// </summary>
    void LeftEnd()
    {
        anim.SetBool("Left", false);
        anim.SetBool("Right", false);
        leftWalk = false;
    }

    /// <summary>
    /// Read each frame by allies targeting this character to fill their attackOK.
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
    /// Clears the shield only when shieldB is set.
    /// </summary>
    public void SBoxOff()
    {
        if(shieldB != null)
        {
            shieldOK = false;
        }
        
    }

    public void SBoxOn()
    {
        if (shieldB != null)
        {
            shieldOK = true;
        }
        
    }

    /// <summary>
    /// BoxOn and BoxOff toggle the main weapon collider, and BoxOn2 and BoxOff2 the second one.
    /// Each does nothing when its collider was not found in Start.
    /// </summary>
    public void BoxOff()
    {
        if(swordB != null)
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
        if(swordB2 != null)
        {
            swordB2.enabled = false;
        }
    }

    public void Land()
    {
    }

    /// <summary>
    /// Ends the shield like ShieldE, and is private so it can be scheduled with Invoke.
    /// </summary>
    void ShieldDelay()
    {
        shieldOK = false;
        
    }

    public void DodgeP()
    {

    }

    IEnumerator SearchEnemy() //ターゲットになるオブジェクトを探し出す
    {
        // There is a 1 in 30 chance to skip the search. Otherwise the nearest dummy is taken.
        int rndDummySearch = UnityEngine.Random.Range(0, 30);//０なら終了
        // Example: Range(0, 30) gives 0 to 29, and only 0 skips the search.
        if (rndDummySearch != 0 && GameObject.FindGameObjectsWithTag("Dummy").Length != 0)
        {
            nearDis = 0;
            // Keeps the closest dummy. Example: dummies at 5 and then 3 end with the one at 3.
            foreach (GameObject dummy in GameObject.FindGameObjectsWithTag("Dummy"))
            {
                if (dummy != null)
                {
                    tmpDis = Vector3.Distance(dummy.transform.position, transform.position);
                }

                if (nearDis == 0 || nearDis > tmpDis)
                {
                    nearDis = tmpDis;
                    aimTarget2 = dummy.transform;
                    enemyTarget2 = aimTarget2;
                }
            }
            // The waypoint lives 10 seconds; clearing it lets Update start a new search.
            yield return new WaitForSeconds(10);
            aimTarget2 = null;
            enemyTarget2 = null;
        }
    }

    IEnumerator SearchEnemy2()
    {
        // An enemy picks the player with a 1 in 10 chance. Otherwise it picks the ally found this
        // frame. With no ally, or no player on the 1 in 10, aimTarget keeps its previous value.
        int rndActor = UnityEngine.Random.Range(0, 10);
        // Example: rndActor 0 with a player present targets the player; 1 to 9 targets the ally.
        if (rndActor == 0 && actor != null)
        {
        player = actor;
        aimTarget = player.transform;
        enemyTarget = aimTarget;
        }

        if (rndActor != 0)
        {
            // player follows friend even when friend is null, which leaves player null.
            player = friend;
            if (friend != null)
            {
                aimTarget = player.transform;
            }
            enemyTarget = aimTarget;
        }
        // After 20 seconds every target is cleared, which makes Update start a new search.
        yield return new WaitForSeconds(20);

        player = null;
        aimTarget = null;
        enemyTarget = null;
    }

    /// <summary>
    /// Ally target search. A 4 in 10 roll scans for the nearest enemy, and the player replaces it
    /// when closer; any other roll targets the player. All targets are cleared after 20 seconds.
    /// </summary>
    IEnumerator SearchEnemy3()
    {
        int searchEnemyNumber = GameObject.FindGameObjectsWithTag("Enemy").Length; //敵の数を取得

        // Random values 0 to 3 out of 0 to 9 give the 4 in 10 chance.
        if (UnityEngine.Random.Range(0, 10) < 4)
        {
            if (searchEnemyNumber != 0)
            {
                nearDis = 0;
                foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                {
                    tmpDis = Vector3.Distance(enemy.transform.position, transform.position);

                    if (actor != null)
                    {
                        playerDistance = Vector3.Distance(actor.transform.position, transform.position);
                    }

                    if (nearDis == 0 || nearDis > tmpDis)
                    {
                        nearDis = tmpDis;
                        player = enemy;
                        aimTarget = player.transform;
                        enemyTarget = aimTarget;

                        // Example: nearest enemy at 20 with the player at 12 ends with the player
                        // as target.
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

        yield return new WaitForSeconds(20);

        player = null;
        aimTarget = null;
        enemyTarget = null;
    }

    /// <summary>
    /// This function calculates the movement amount (speed) to reach the enemy target.
    /// </summary>
    protected virtual void UpdateAIStates()
    {
        // Entry point of the follow and attack chain, called at the end of Update.
        if (killOnce)
        {
            anim.SetTrigger("Death");
        }
        else
        {
            // Follows only with a target and while backMove is off.
            if (enemyTarget != null && !backMove)
            {
                UpdateFollow();
            }

            // An ally with no target object starts a search here as well.
            if (player == null && this.gameObject.tag == "Friend")
            {
                StartCoroutine("SearchEnemy3");
            }
        }
    }

    /// <summary>
    /// This function determines the animation according to the enemy's position.
    /// </summary>
    protected virtual void UpdateFollow()
    {
        // Turns toward the target and passes control to UpdateAttack, except for allies aimed at
        // the player and enemies aimed at a dummy.
        if (killOnce)
        {
            anim.SetTrigger("Death");
        }
        else
        {

            // Don't update when enemy target is null or AI is blocked.
            if (enemyTarget == null || backMove || deathOK)
            {
                return;
            }

            // LookRotation needs a non-zero direction, so a target at the same position skips the
            // turn.
            if (enemyTarget.position - transform.position != Vector3.zero)
            {
                Quaternion lookRotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
                // Turns a fraction of the way each frame. Example: rotateSpeed 5 at 60 fps turns
                // about 8 percent of the remaining angle per frame.
                transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * rotateSpeed);
            }

            distance = Vector3.Distance(transform.position, enemyTarget.position);

            GameObject player2 = GameObject.FindGameObjectWithTag("Player");
            if(this.gameObject.tag == "Friend" && player == player2)
            {
                //味方がプレイヤーを追いかけない処置
                return;
            }

            if(this.gameObject.tag == "Enemy" && player != null && player.tag == "Dummy")
            {
                //敵キャラがダミーを追いかけない処置
                return;
            }



            // Reached only when the target is worth attacking.
            UpdateAttack();

            if (player == null && this.gameObject.tag == "Friend")
            {
                StartCoroutine("SearchEnemy3");
            }

        }
    }

    /// <summary>
    /// This function determines the animation according to the distance between an enemy and enemy target.
    /// </summary>
    protected virtual void UpdateAttack()
    {
        // Picks movement and actions from distance and random rolls, then sets Animator triggers
        // and the flags that block overlapping actions.
        if (killOnce)
        {
            anim.SetTrigger("Death");
        }
        else
        {

            // Don't update when enemy target is null or AI is blocked.
            if (enemyTarget == null || leftWalk || rightWalk)
            {
                // No attack decisions during a sidestep.
                return;
            }

            distance = Vector3.Distance(transform.position, enemyTarget.position);

            // 49 times in 50, the character walks in when 1.5 to 100 away and stops within 1.5.
            // The other roll stops it for this frame.
            if(UnityEngine.Random.Range(0,50) != 0)
            {
                // Walking in is blocked while attacking, shielding or dodging.
                if (distance < 100 && distance > 1.5 && !fireOK && !shieldOK && !dodgeOK)
                {
                    walkOK = true;
                    anim.SetBool("Walk", true);
                    transform.position = Vector3.MoveTowards(transform.position, enemyTarget.position, walkSpeed * Time.deltaTime);
                }
                else if (distance < 1.5)
                {
                    walkOK = false;
                    anim.SetBool("Walk", false);
                }
            }
            else
            {
                anim.SetBool("Walk", false);
                walkOK = false;
            }


            // Range(0, 20) below 5 is a 25 percent chance per frame to roll an action while within
            // maxShoothingDistance, which Update sets to 15.
            if (UnityEngine.Random.Range(0, 20) < 5 && distance > 0 && distance < maxShoothingDistance)
            {
                
                // Action table on 0 to 99: below 40 Fire, 40 to 41 Shield, 45 to 49 dodge within
                // 2, 50 to 59 right sidestep, 60 to 69 left sidestep, 70 and up a second roll. 42
                // to 44 do nothing.
                int rndBehaveAttack = UnityEngine.Random.Range(0, 100);

                anim.SetBool("Walk", true);

                if (rndBehaveAttack < 40 && !fireOK && !breakOn && !dodgeOK)
                {
                    anim.SetTrigger("Fire");
                    fireOK = true;
                }

                
                if (rndBehaveAttack >= 40 && rndBehaveAttack < 42 && !shieldOK && !dodgeOK && !fireOK && !dodgeLOK && !dodgeROK && !leftWalk && !rightWalk)
                {
                    anim.SetTrigger("Shield");
                    shieldOK = true;
                }
                

                // The back dodge only fires very close, within 2, and DodgeDelay clears it after
                // 1.3 seconds.
                if (rndBehaveAttack >= 45 && rndBehaveAttack < 50 && !dodgeOK && distance < 2 && !fireOK && !shieldOK)
                {
                    dodgeOK = true;
                    walkOK = false;
                    anim.SetBool("Walk", false);
                    anim.SetTrigger("Dodge");
                    Invoke("DodgeDelay", 1.3f);
                }

                if(rndBehaveAttack >= 50 && rndBehaveAttack < 60 && !rightWalk && !leftWalk && !fireOK && !shieldOK)
                {
                    // Integer Range(2, 4) gives 2 or 3, so the sidestep goal is 2 or 3 units right
                    // and 5 forward. Example: from the origin facing +z, it is (2, 0, 5) or (3, 0,
                    // 5).
                    rightPos = transform.position + transform.right * UnityEngine.Random.Range(2,4) + transform.forward * 5;
                    anim.SetBool("Walk", false);
                    walkOK = false;
                    rightWalk = true;
                }
                
                if (rndBehaveAttack >= 60 && rndBehaveAttack < 70 && !leftWalk && !rightWalk && !fireOK && !shieldOK)
                {
                    leftPos = transform.position - transform.right * UnityEngine.Random.Range(2,4) + transform.forward * 5;
                    anim.SetBool("Walk", false);
                    walkOK = false;
                    leftWalk = true;
                }
                
                

                // Second roll on 0 to 10: 2 and 3 dodge left and right, 4 and 5 start a combo, and
                // these four only while attackOK. 6 to 10 stop walking, and 0 and 1 do nothing.
                if (rndBehaveAttack >= 70)
                {
                    int rndBehaveAttack2 = UnityEngine.Random.Range(0, 11);

                    if (attackOK && rndBehaveAttack2 == 2 && !dodgeLOK && !dodgeROK && !dodgeOK && !fireOK && !shieldOK)
                    {
                        dodgeLOK = true;
                        anim.SetTrigger("DodgeL");
                        Invoke("DodgeDelayL", 1.3f);
                    }

                    if (attackOK && rndBehaveAttack2 == 3 && !dodgeLOK && !dodgeROK && !dodgeOK && !fireOK && !shieldOK)
                    {
                        dodgeROK = true;
                        anim.SetTrigger("DodgeR");
                        Invoke("DodgeDelayR", 1.3f);
                    }

                    if (attackOK && rndBehaveAttack2 == 4 && !fireOK && !shieldOK && !dodgeLOK && !dodgeROK && !dodgeOK)
                    {
                        fireOK = true;
                        anim.SetTrigger("Combo");
                    }

                    if (attackOK && rndBehaveAttack2 == 5 && !fireOK && !shieldOK && !dodgeLOK && !dodgeROK && !dodgeOK)
                    {
                        fireOK = true;
                        anim.SetTrigger("Combo2");
                    }


                    // No attackOK check here, so these values stop walking even when the opponent
                    // is idle.
                    if (rndBehaveAttack2 >= 6)
                    {
                        walkOK = false;
                        anim.SetBool("Walk", false);
                    }
                }

                // Reaches here only with distance above 0, so the look direction is non-zero.
                Quaternion lookRotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * rotateSpeed);

                if (!shieldOK && !fireOK && !dodgeOK)
                {
                    // Backs off when free of actions: it turns to face a point 2 units behind and
                    // walks to it, within heights 250 to 500.
                    Vector3 targetPos = transform.position - transform.forward * 2;
                    anim.SetBool("Walk", true);
                    transform.LookAt(targetPos);

                    if (transform.position.y > 250 && transform.position.y < 500)
                    {
                        transform.position = Vector3.MoveTowards(transform.position, targetPos, walkSpeed * Time.deltaTime);
                    }

                }
            }
            else if(distance <= maxShoothingDistance)
            {
                // When the 25 percent roll fails but the target is within range, a reduced table
                // runs. It has Fire, Shield, the close dodge and sidesteps, but no side dodges or
                // combos.
                anim.SetBool("Walk", true);
                int rndBehaveAttack = UnityEngine.Random.Range(0, 100);

                if (rndBehaveAttack < 40 && !fireOK && !breakOn && !dodgeOK)
                {
                    anim.SetTrigger("Fire");
                    fireOK = true;
                }


                if (rndBehaveAttack >= 40 && rndBehaveAttack < 42 && !shieldOK && !dodgeOK && !fireOK && !dodgeLOK && !dodgeROK && !leftWalk && !rightWalk)
                {
                    anim.SetTrigger("Shield");
                    shieldOK = true;
                }


                if (rndBehaveAttack >= 45 && rndBehaveAttack < 50 && !dodgeOK && distance < 2 && !fireOK && !shieldOK)
                {
                    dodgeOK = true;
                    walkOK = false;
                    anim.SetBool("Walk", false);
                    anim.SetTrigger("Dodge");
                    Invoke("DodgeDelay", 1.3f);
                }

                if (rndBehaveAttack >= 50 && rndBehaveAttack < 60 && !rightWalk && !leftWalk && !fireOK && !shieldOK)
                {
                    walkOK = false;
                    rightPos = transform.position + transform.right * UnityEngine.Random.Range(2, 4) + transform.forward * 5;
                    anim.SetBool("Walk", false);
                    rightWalk = true;
                }

                if (rndBehaveAttack >= 60 && rndBehaveAttack < 70 && !leftWalk && !rightWalk && !fireOK && !shieldOK)
                {
                    walkOK = false;
                    leftPos = transform.position - transform.right * UnityEngine.Random.Range(2, 4) + transform.forward * 5;
                    anim.SetBool("Walk", false);
                    leftWalk = true;
                }
            }
        }
    }

    /// <summary>
    /// Ends the shield; a later roll in UpdateAttack can raise it again.
    /// </summary>
    public void ShieldE()
    {
        shieldOK = false;
    }

    /// <summary>
    /// DodgeDelayR, DodgeDelayL and DodgeDelay are invoked 1.3 seconds after their dodge starts,
    /// and each clears that dodge's flag.
    /// </summary>
    private void DodgeDelayR()
    {
        dodgeROK = false;
    }

    private void DodgeDelayL()
    {
        dodgeLOK = false;
    }

    /// <summary>
    /// Stops the forward push that Update applies while foward is true.
    /// </summary>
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
    /// Ends an attack: clears fireOK and disables both weapon colliders.
    /// </summary>
    private void AttackDelay()
    {
        fireOK = false;
        BoxOff();
        BoxOff2();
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
    /// Applies incoming hits. Enemies take SwordP and SwordF hits and allies take BSword hits.
    /// damageOnce lets only the first contact count until it is reset.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {        
        if (killOnce)
        {
            anim.SetTrigger("Death");
        }
        else
        {
                        
            if (this.gameObject.tag == "Enemy")
            {

                // A shielded hit uses up the shield, spawns the block effect for 0.8 seconds and
                // plays the block sound.
                if (other.gameObject.tag == "SwordP" && damageOnce == false && shieldOK == true)
                {
                    damageOnce = true;
                    shieldOK = false;
                    Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation),0.8f);
                    
                    // enemyDP is never assigned and stays 0, so this passes half the player's
                    // attack.
                    GetComponent<EnemyHealth>().TakeDamage2(transform.position, transform.position, (playerAP - enemyDP) / 2,other,null);
                    anim.SetTrigger("SDamage");
                    audioSource.PlayOneShot(blockSound);
                }

                // Unshielded hits pass the full difference through TakeDamage. Example: playerAP
                // 40 gives 40 here and 20 on the shielded path above.
                if (other.gameObject.tag == "SwordP" && damageOnce == false && shieldOK == false)
                {
                    damageOnce = true;
                    anim.SetTrigger("Damage");
                    GetComponent<EnemyHealth>().TakeDamage(transform.position, transform.position, (playerAP - enemyDP),other,null);
                }

                if (other.gameObject.tag == "SwordF" && damageOnce == false && shieldOK == true)
                {
                    damageOnce = true;
                    shieldOK = false;
                    Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation),0.8f);
                    GetComponent<EnemyHealth>().TakeDamage2(transform.position, transform.position, (playerAP - enemyDP) / 2,other,null);
                    anim.SetTrigger("SDamage");
                    audioSource.PlayOneShot(blockSound);
                }

                if (other.gameObject.tag == "SwordF" && damageOnce == false && shieldOK == false)
                {
                    damageOnce = true;
                    anim.SetTrigger("Damage");
                    GetComponent<EnemyHealth>().TakeDamage(transform.position, transform.position, (playerAP - enemyDP),other,null);
                }
            }

            if (this.gameObject.tag == "Friend")
            {
                if (other.gameObject.tag == "BSword" && damageOnce == false)
                {
                    // Follows the sword to its owner through SwordRooter and reads that owner's
                    // EnemyA4 attack value. The hitting sword must carry that chain.
                    enemyAttackPoint = other.gameObject.GetComponent<SwordRooter>().Rooter().GetComponent<EnemyA4>().EnemyAttackP();
                }

                if (other.gameObject.tag == "BSword" && damageOnce == false && shieldOK == true)
                {
                    damageOnce = true;
                    shieldOK = false;
                    Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation),0.8f);
                    // Allies take damage from the attack of the sword's owner. A shielded hit
                    // halves it.
                    GetComponent<EnemyHealth>().TakeDamage3(transform.position, transform.position, enemyAttackPoint / 2,other,null);
                    anim.SetTrigger("SDamage");
                    audioSource.PlayOneShot(blockSound);
                }

                if (other.gameObject.tag == "BSword" && damageOnce == false && shieldOK == false)
                {
                    damageOnce = true;
                    anim.SetTrigger("Damage");
                     // Full owner attack when unshielded. Example: enemyAttackPoint 18 deals 18
                     // here and 9 shielded.
                     GetComponent<EnemyHealth>().TakeDamage3(transform.position, transform.position, enemyAttackPoint,other,null);
                }
                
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
    /// Re-arms hit detection so the next sword contact counts.
    /// </summary>
    public void DamageOff()
    {
        damageOnce = false;
    }

    /// <summary>
    /// Re-enables the Fire action in UpdateAttack; BreakDelay does the same through Invoke.
    /// </summary>
    public void BreakOff()
    {
        breakOn = false;
    }

    private void BreakDelay()
    {
        breakOn = false;
    }

    private void DamageDelay()
    {
        damageOnce = false;
    }

    /// <summary>
    /// Returns the shield collider that gates SBoxOn and SBoxOff.
    /// </summary>
    public BoxCollider ShieldB()
    {
        return shieldB;
    }

}
