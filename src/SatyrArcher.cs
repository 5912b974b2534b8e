/*
 * Drives one archer character whose behaviour depends on its tag: as "Enemy" it hunts the
 * Player-tagged object or a nearby Friend, and as "Friend" it hunts Enemy-tagged objects. Each
 * frame Update reads game state from GameManager, picks or refreshes targets through the
 * SearchEnemy coroutines, steers with the NavMeshAgent or by direct steps, and calls UpdateAttack
 * to roll random shots, melee combos and dodges on the Animator. The target fields player,
 * aimTarget and enemyTarget are shared by Update, the coroutines and UpdateAttack, and fireOK plus
 * the dodge flags act as a lock that public callbacks such as AttackDelay, CharaOn and DodgeReset
 * release. Start must run first because it caches every component the other methods use.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using EnemyAI;


public class SatyrArcher : MonoBehaviour {
    NavMeshAgent navMeshAgent;
    AudioSource audioSource;
    
    //Animator Parameters
    Animator anim;
 
    //Enemy State
    Transform enemyTarget;
    public AudioClip walkSound;
    public AudioClip swordSwingSound;
    public AudioClip footSound;

    [SerializeField] private float walkSpeed = 1f;
    [SerializeField] private float walkStepLength = 1.5f;

    [SerializeField] private float runSpeed = 3f;
    [SerializeField] private float runStepLength = 1.2f;

    [SerializeField] private float sprintSpeed = 5f;
    [SerializeField] private float sprintStepLength = 1f;
    
    [SerializeField] private float stepInterval = 5f;
    [SerializeField] private float rotateSpeed = 5f;
    
    [SerializeField] private bool canCrouch = true;
    [SerializeField] private float crouchSpeed = 1.5f;
    [SerializeField] private float crouchStepLength = 2f;
    [SerializeField] private float changePositionDelay = 3f;
 
    //Enemy Following
    GameObject player;
    /// <summary>
    /// Distance bands used by UpdateFollow: up to 5 units walkSpeed, up to 7 runSpeed, up to 11
    /// sprintSpeed; beyond 11 the agent speed is left as it was.
    /// </summary>
    [SerializeField] private float stoppingFollowDistance = 3f;
    [SerializeField] private float followWalkDistance = 5f;
    [SerializeField] private float followRunDistance = 7f;
    [SerializeField] private float followSprintDistance = 11f;
    float distance; 
 
    //Enemy Shooting
   
    public GameObject bladeEffect;
    public GameObject damageNumber1;
    public GameObject damageNumber2;
  
    /// <summary>
    /// Set when a Fire, Combo or Combo2 trigger is sent and cleared by AttackDelay or FireDelay;
    /// while true, UpdateAttack starts no new attack or dodge, and Update stops the walk animation.
    /// </summary>
    bool fireOK;
  
    /// <summary>
    /// Update overwrites these with 16 and 0 on every pass that gets past its early returns, so the
    /// serialized values hold only until that first pass.
    /// </summary>
    [SerializeField] private float maxShoothingDistance = 10f;
    [SerializeField] private float minShoothingDistance = 3f;
    
    public GameObject arrowObject;
    public GameObject shootingArrow;
    public AudioClip arrowSound;
    GameObject gameManager;
    GameManager manager;
    /// <summary>
    /// Damage base for hits taken in OnTriggerEnter; it starts at 50 but Update sets it to 15 on
    /// every pass past the game-state checks.
    /// </summary>
    float playerAP = 50f;

    float playerDP;
    float maxHP;
    bool walkOK;
    bool damageOnce;
    GameObject sword;
    BoxCollider swordB;
    GameObject firePoint;
    bool deathOnce;
    bool gameBegin;
    bool deathOK;
    bool dodgeOK=false;
    /// <summary>
    /// Downward speed applied in Update while not grounded; at 60 fps the step is about 1000 / 60 ≈
    /// 16.7 units, and CharacterController.Move stops it at the first collision.
    /// </summary>
    float gravity = 1000;
    float nearDis;
    float tmpDis;
    Transform aimTarget;
    float attackPoint2;
    bool gameOver;
    Transform aimTarget2;
    Transform enemyTarget2;
    /// <summary>
    /// While true, Update pushes the body 0.06 units forward per frame, and the flag-priority block
    /// at the end of Update clears every dodge flag.
    /// </summary>
    bool foward = false;
    CharacterController chara;
    bool attackOK = false;
    bool dodgeLOK = false;
    bool dodgeROK = false;
    bool killOnce;
    Vector3 mov;
    GameObject actor;
    float playerDistance;
    GameObject friend;
    float friendDistance;
    Transform friendTransform;
    float realDamage;
    float enemyAttackPoint;
    float enemyDP;
    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so this is 0 to 4.
    /// </summary>
    int weakNumber;
    GameObject damagePosition;
    GameObject pos1;
    GameObject pos2;
    GameObject pos3;
    GameObject pos4;
    /// <summary>
    /// Toggled by Targeting and TargetOff and read back through ThisTarget.
    /// </summary>
    bool targetEnemy;
    /// <summary>
    /// Caches components and child objects; each Find is dereferenced at once, so a missing
    /// FirePoint, camera "Cube", GameManager or sword bone raises a NullReferenceException here.
    /// </summary>
    protected virtual void Start () {
        firePoint = transform.Find("FirePoint").gameObject;
        damagePosition = GameObject.FindGameObjectWithTag("MainCamera").transform.Find("Cube").gameObject;
        weakNumber = UnityEngine.Random.Range(0, 5);
        chara = GetComponent<CharacterController>();
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        
        anim = GetComponent<Animator> ();
        navMeshAgent = this.GetComponent<NavMeshAgent> ();
        audioSource = GetComponent<AudioSource>();
        // The sword is found by its full bone path, so renaming or reparenting any bone in this
        // chain breaks Start.
        sword = transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Sword").gameObject;
        swordB = sword.GetComponent<BoxCollider>();
        // The sword collider stays off until BoxOn enables it, so the blade deals no contact
        // outside that window.
        swordB.enabled = false;

        
        navMeshAgent.enabled =true;

    }
    void Update() {
        // CharacterController applies no gravity of its own, so the body is pulled down manually
        // whenever it is not grounded.
        if (!chara.isGrounded) {
            mov = Vector3.zero;
            mov.y -= gravity;
            chara.Move(mov * Time.deltaTime);
        }

        RaycastHit hit;
        // A Player within 1 unit straight ahead switches the controller off; any miss switches it
        // back on, while a hit on some other collider leaves it as it was.
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, 1f)) {
            if (hit.collider.tag == "Player") {
                chara.enabled = false;
            }
        }
        else {
            chara.enabled = true;
        }
        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();
        // attackOK gates every melee combo and most dodges in UpdateAttack. An Enemy copies it
        // from the player's PlayerAction, except when the player object is named "Boar", where the
        // last value is kept.
        if (gameObject.tag == "Enemy") {
            GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
           if (playerObj != null) {
                if (playerObj.name != "Boar") {
                    PlayerAction action = playerObj.GetComponent<PlayerAction>();
                    attackOK = action.AttackOK();
                }
            }
        }
        // A Friend copies attackOK from its current target's EnemyA component; if the target has
        // none, the previous value stays.
        if (gameObject.tag == "Friend") {
            if (player != null) {
                EnemyA eA = player.GetComponent<EnemyA>();
                if (eA != null) {
                    attackOK = eA.FireOK();
                }
            }
        }

        // EnemyHealth must sit on this same object, or this line throws.
        EnemyHealth EH = GetComponent<EnemyHealth>();
        killOnce = EH.KillOnce();
        playerDP = GameManager.currentDefensePoint;
        gameBegin = manager.GameStart();
        gameOver = manager.GameOverOK();
        bool clear = manager.ClearOK();
        killOnce = EH.KillOnce();
        // Enemies freeze before the game starts and after game over or clear, while Friends keep
        // acting in every game state.
        if (gameObject.tag != "Friend") {
            if (gameBegin == false || gameOver || clear) {
                return;
            }
        }
        playerAP = 15f;
        // Once killed, the Death trigger is re-sent every frame and all AI below is skipped.
        if (killOnce) {
            anim.SetTrigger("Death");
            return;
        }
        
        actor = GameObject.FindGameObjectWithTag("Player");
        if (actor != null) {
            playerDistance = Vector3.Distance(actor.transform.position, this.transform.position);
        }

        // FindGameObjectWithTag returns one match, so with several Friends, or when this object is
        // itself a Friend, friend may be any of them, including this one.
        friend = GameObject.FindGameObjectWithTag("Friend");
        if (friend != null) {
            friendTransform = friend.transform;
        }
        // An Enemy with no roaming point goes looking for a combat target whenever any one of
        // target, aim or player is missing, replacing the search still running.
        if (enemyTarget == null && gameObject.tag == "Enemy" && enemyTarget2 == null || aimTarget == null && gameObject.tag == "Enemy" && enemyTarget2 == null||player==null && gameObject.tag == "Enemy" && enemyTarget2 == null) {

            StopCoroutine("SearchEnemy2");
            StartCoroutine("SearchEnemy2");
        }
        // SearchEnemy3 is restarted every frame until it assigns a target; it sets one before its
        // first yield unless no Enemy or Player exists.
        if(gameObject.tag=="Friend" && player == null)
        {
            StopCoroutine("SearchEnemy3");
            StartCoroutine("SearchEnemy3");
        }
        // An Enemy already aimed at a Friend keeps re-aiming at the found Friend while it stands
        // within 10 units.
        if(gameObject.tag=="Enemy" && player!=null && friend != null) {
            friendDistance = Vector3.Distance(friend.transform.position, this.transform.position);
            if(player.tag=="Friend"&& friendDistance < 10f)
            {
                aimTarget = friendTransform;
                enemyTarget = aimTarget;
                navMeshAgent.SetDestination(enemyTarget.position);
            }
        }
        Debug.Log(player); 
        // Distance bands to the Player-tagged actor, for either tag: 6 to under 30 chases it,
        // under 6 attacks, and 30 or more roams spawn points. For example, at 12 units the chase
        // runs, overriding any Friend target set above; at 4 UpdateAttack runs; at 40 roaming
        // starts.
        if (player != null && actor != null) {
            playerDistance = Vector3.Distance(actor.transform.position, this.transform.position);
            if (playerDistance < 30 && playerDistance >= 6) {
                Debug.Log("STYRWALK");
                aimTarget2 = null;
                enemyTarget2 = null;
                player = actor;
                aimTarget = player.transform;
                enemyTarget = aimTarget;
                // Off the NavMesh the body slides straight at the target at 100 units per second,
                // about 1.7 units per frame at 60 fps.
                if (navMeshAgent.isOnNavMesh == true) {
                    navMeshAgent.isStopped = false;
                    navMeshAgent.SetDestination(enemyTarget.position);
                }
                else {
                    transform.position = Vector3.MoveTowards(transform.position, enemyTarget.position, 100 * Time.deltaTime);
                }
            }
            if(playerDistance<6)
            {
                UpdateAttack();
            }
            if (playerDistance >= 30) {
                Debug.Log("SWALK");
                aimTarget = null;
                enemyTarget = null;
                if (enemyTarget2 == null) {
                    // StartCoroutine runs SearchEnemy up to its first yield at once, so aimTarget2
                    // is usually set before the next line copies it; it stays null on the 1-in-30
                    // roll or when no SpawnP exists.
                    StartCoroutine("SearchEnemy");

                }
                enemyTarget2 = aimTarget2;
                anim.SetBool("Walk", true);
                if (enemyTarget2 != null) {
                    Debug.Log("2Walk");
                    if (navMeshAgent.isOnNavMesh == true) {
                        navMeshAgent.isStopped = false;
                        navMeshAgent.SetDestination(enemyTarget2.position);
                    }
                    else {
                        transform.position = Vector3.MoveTowards(transform.position, enemyTarget2.position, 100 * Time.deltaTime);
                    }
                    // A reached spawn point is dropped, so the next frame searches again and picks
                    // whichever point is then nearest.
                    if (Vector3.Distance(transform.position,enemyTarget2.position)<1) {
                        aimTarget2 = null;
                        enemyTarget2 = null;
 
                    }

                }
            }
        }
        // This runs for both tags and even when player is null, using the last playerDistance;
        // under 6 units it is the frame's second UpdateAttack call, so the random rolls happen
        // twice.
        if(playerDistance<= maxShoothingDistance)
            {
                UpdateAttack();
            }
        if (player != null && gameObject.tag == "Friend") {
            if (player != null)
            {
                playerDistance = Vector3.Distance(player.transform.position, this.transform.position);
                if (player != null && playerDistance < 200)
                {
                    transform.LookAt(enemyTarget.position);
                    if (enemyTarget != null)
                    {
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }
            }
            // Inside this block, playerDistance measures the distance to the Player-tagged actor,
            // not to the current target, so every threshold below follows the actor's position.
            if(player != actor && actor != null)
            {
                playerDistance = Vector3.Distance(actor.transform.position, this.transform.position);
                if ( playerDistance <= 3)
                {
                    anim.SetBool("Walk", false);
                }
                else if (playerDistance > 3 && enemyTarget != null)
                {
                    anim.SetBool("Walk", true);
                    transform.LookAt(enemyTarget.position);
                    if (enemyTarget != null)
                    {
                        navMeshAgent.isStopped = false;
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }
                
                if (playerDistance < 20 && playerDistance>3 && enemyTarget != null)
                {
                    transform.LookAt(enemyTarget.position);
                    anim.SetBool("Walk", true);
                    if (enemyTarget != null)
                    {
                        navMeshAgent.isStopped = false;
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }
                else if (playerDistance >= 20)
                {
                    player = null;
                    aimTarget = null;
                    enemyTarget = null;
                    StopCoroutine("SearchEnemy3");
                    StartCoroutine("SearchEnemy3");
                }
                // A Player within 8 units takes over as the Friend's target, whatever was chosen
                // above.
                GameObject enAct = GameObject.FindGameObjectWithTag("Player");
                if (enAct != null && Vector3.Distance(enAct.transform.position, this.transform.position) < 8)
                {
                    player = null;
                    aimTarget = null;
                    enemyTarget = null;
                    player = enAct;
                    aimTarget = player.transform;
                    enemyTarget = aimTarget;
                }
            }
            // When the target is the actor, the walk flag is off up to 8 units and on from just
            // over 6 to under 300; at 7 units it is set false and then true, so it ends walking.
            if(player==actor)
            {
                playerDistance = Vector3.Distance(player.transform.position, this.transform.position);
                if (playerDistance <= 8)
                {
                    anim.SetBool("Walk", false);
                }
                else if(playerDistance>200)
                {
                    anim.SetBool("Walk", true);
                }
                if (playerDistance < 300 && playerDistance>6)
                {
                    anim.SetBool("Walk", true);
                    transform.LookAt(enemyTarget.position);
                    if (enemyTarget != null)
                    {
                        navMeshAgent.SetDestination(enemyTarget.position);
                    }
                }
                // Each Enemy closer than the actor, or between 0.5 and 100 units away, replaces
                // the target, so the last match in array order wins rather than the nearest. With
                // enemies at 20 and 50, both match and the later one is kept.
                GameObject[] enemyTargets = GameObject.FindGameObjectsWithTag("Enemy");
                foreach (GameObject target in enemyTargets)
                {
                    float tmp = Vector3.Distance(target.transform.position, this.transform.position);
                    if (tmp < playerDistance || tmp > 0.5 && tmp < 100)
                    {
                        player = target;
                        aimTarget = target.transform;
                        enemyTarget = aimTarget;
                    }
                }
            }
        }

        maxShoothingDistance = 16f;
        minShoothingDistance = 0f;
        // A target that is this object's own transform is cleared.
        if (enemyTarget == this.gameObject.transform)
        {
            enemyTarget = null;
        }
        if (fireOK == true)
        {
            anim.SetBool("Walk", false);
        }
        UpdateAIStates();
        if(foward)
        {
            transform.position = transform.position + transform.forward * 0.06f;
        }
        if (killOnce)
        {
            swordB.enabled = false;
        }
        // The dodge flags are made exclusive in a fixed priority when not firing: dodgeOK beats
        // dodgeLOK, which beats dodgeROK. With dodgeOK and dodgeLOK both set, the first block
        // clears dodgeLOK, so the second never runs. forward motion is cleared by any of them, yet
        // clears all three when it survives.
        if (dodgeOK == true && fireOK==false)
        {
            dodgeROK = false; dodgeLOK = false; foward = false;
        }
        if (dodgeLOK == true && fireOK == false)
        {
            dodgeROK = false; dodgeOK = false; foward = false;
        }
        if (dodgeROK == true && fireOK == false)
        {
            dodgeLOK = false; dodgeOK = false; foward = false;
        }
        if (foward == true)
        {
            dodgeLOK = false; dodgeROK = false; dodgeOK = false;
        }
    }
    public void CharaOff()
    {
        chara.enabled = false;
    }
    public void AOn()
    {
        arrowObject.SetActive(true);
    }
    public void AOff()
    {
        arrowObject.SetActive(false);
    }
    /// <summary>
    /// Turns toward the current target if there is one, plays the arrow sound, and spawns an arrow
    /// at FirePoint that is destroyed after 2.5 seconds.
    /// </summary>
    public void Shot()
    {
        if(player!=null)
        {
            this.transform.LookAt(player.transform.position);
        }
        audioSource.PlayOneShot(arrowSound);
        Destroy(Instantiate(shootingArrow, firePoint.transform.position, firePoint.transform.rotation), 2.5f);

    }
    /// <summary>
    /// Slides the body at 6 units per second while a dodge flag is set, only while the agent is
    /// disabled; inside FixedUpdate Time.deltaTime is the fixed step, so with a 0.02 step that is
    /// 0.12 units per call.
    /// </summary>
    void FixedUpdate()
    {
        
            if (!navMeshAgent.enabled )
            {
                if (dodgeLOK == true )
                {
                    this.transform.position = this.transform.position -this.transform.right * 6f * Time.deltaTime;
                }
                if (dodgeROK == true )
                {
                    this.transform.position = this.transform.position + this.transform.right * 6f * Time.deltaTime;
                }
                if (dodgeOK == true )
                {
                    this.transform.position = this.transform.position - this.transform.forward * 6f * Time.deltaTime;
                }
            }
        
        
    }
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
    /// Returns the same flag as Attack.
    /// </summary>
    public bool FireOK()
    {
        return fireOK;
    }
    public void SwordP()
    {
        audioSource.PlayOneShot(swordSwingSound);
    }
    /// <summary>
    /// Ends any dodge or forward motion and re-enables both the agent and the controller, which
    /// also stops the FixedUpdate slide.
    /// </summary>
    public void CharaOn()
    {
        dodgeLOK = false;
        dodgeOK = false;
        dodgeROK = false;
        foward = false;
        navMeshAgent.enabled = true;
        chara.enabled = true;
    }
    public void FootP()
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
    /// <summary>
    /// Closes the sword hit window opened by BoxOn.
    /// </summary>
    public void BoxOff()
    {
        if (swordB != null)
        {
            swordB.enabled = false;
        }
    }
    /// <summary>
    /// Releases the attack lock so UpdateAttack can roll a new attack.
    /// </summary>
    public void AttackDelay()
    {
        fireOK = false;
    }
    public void BoxOn()
    {
        if (swordB != null)
        {
            swordB.enabled = true;
        }
    }
    public void Land()
    {
    }
    /// <summary>
    /// On 29 of 30 rolls, and only if SpawnP objects exist, aims the roaming target at the nearest
    /// spawn point and clears it 10 seconds later. Update does not stop earlier instances, so any
    /// still waiting clears whatever roaming target is current when its time ends.
    /// </summary>
    IEnumerator SearchEnemy()
    {
        int ran = UnityEngine.Random.Range(0, 30);
        if (ran != 0&&GameObject.FindGameObjectsWithTag("SpawnP").Length!=0)
        {
            GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnP");
            nearDis = 0;

            foreach (GameObject spawnPoint in spawnPoints)
            {
                if(spawnPoint!=null)
                {
                    tmpDis = Vector3.Distance(spawnPoint.transform.position, transform.position);
                }
                
                // nearDis starts from zero on each search, so the nearest spawn point wins.
                if (nearDis == 0 || nearDis > tmpDis)
                {
                    nearDis = tmpDis;
                    aimTarget2 = spawnPoint.transform;
                    enemyTarget2 = aimTarget2;
                }
            }
            yield return new WaitForSeconds(10f);
            aimTarget2 = null;
            enemyTarget2 = null;
        }
    }
    IEnumerator SearchEnemy2()
    {
        // Random.Range(0, 0) returns 0, so the Player-tagged actor becomes the target whenever it
        // exists.
        int ran = UnityEngine.Random.Range(0, 0);
        if (ran == 0 && actor != null)
        {
            player = actor;
            aimTarget = player.transform;
            enemyTarget = aimTarget;
        }
        if (ran != 0)
        {
            player = friend;
            if (friend != null)
            {
                aimTarget = player.transform;
            }
            else
            {
                player = actor;
                aimTarget = player.transform;
            }
            enemyTarget = aimTarget;
        }
        // After 20 seconds the target is cleared, whatever was chosen. Update restarts this every
        // frame while its condition holds, so only the latest instance can clear it.
        yield return new WaitForSeconds(20f);
        player = null;
        aimTarget = null;
        enemyTarget = null;
    }
    /// <summary>
    /// Picks a target for a Friend, then clears it 20 seconds later. On rolls 0 to 6 of 0 to 9
    /// (70%) it scans Enemies for the nearest, and on the rest it takes the actor.
    /// </summary>
    IEnumerator SearchEnemy3()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        int enemyCount = enemies.Length;
        
        int ran = UnityEngine.Random.Range(0, 10);
        if (ran<7)
        {
            if (enemyCount != 0)
            {
                nearDis = 0;
                foreach (GameObject target in enemies)
                {
                    tmpDis = Vector3.Distance(target.transform.position, transform.position);
                    if (actor != null)
                        playerDistance = Vector3.Distance(actor.transform.position, transform.position);
                    // nearDis always holds the best enemy distance, even when the actor wins. With
                    // enemies at 12 then 8 and the actor at 10: the first is beaten by the actor
                    // (10 < 12), but the second enemy at 8 is kept because 10 is not under 8.
                    if (nearDis == 0 || nearDis > tmpDis)
                    {
                        nearDis = tmpDis;
                        player = target;
                        aimTarget = player.transform;
                        enemyTarget = aimTarget;
                        if(actor != null && playerDistance < tmpDis)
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
        yield return new WaitForSeconds(20f);
        player = null;
        aimTarget = null;
        enemyTarget = null;
    }
    /// <summary>
    /// With no target, this only resets the agent speed to runSpeed; with a target, nothing here
    /// changes.
    /// </summary>
    protected virtual void UpdateAIStates()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (enemyTarget == null)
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
    }
    /// <summary>
    /// Turns toward the target with a Slerp scaled by rotateSpeed, sets the stopping distance, and
    /// picks the agent speed by distance band before handing over to UpdateAttack.
    /// </summary>
    protected virtual void UpdateFollow()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (enemyTarget == null)
        {
            return;
        }
        if (deathOK == false)
        {
            Quaternion rotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateSpeed);

            distance = Vector3.Distance(transform.position, enemyTarget.position);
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
            UpdateAttack();
        }
    }
    /// <summary>
    /// Rolls random actions against the current target. Two rounds run per call, each with a ranged
    /// check and a close-range check, and the first action started sets fireOK or disables the
    /// agent, which blocks the later checks.
    /// </summary>
    protected virtual void UpdateAttack()
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (enemyTarget == null)
        {
            return;
        }
        if (dodgeLOK == true || dodgeROK == true || dodgeOK == true)
        {
            return;
        }
        // distance is measured to the player object while aiming uses enemyTarget; if player is
        // null, the value left from an earlier call or from UpdateFollow is used.
        if (player != null)
        {
           distance = Vector3.Distance(transform.position, player.transform.position);
        }
        int ran = UnityEngine.Random.Range(0, 5);

        int i = UnityEngine.Random.Range(0, 100);
        // Range(0, 5) yields 0 to 4, so the ran test always passes and a shot depends on range and
        // i < 40 (40%). For example, at 8 units with range 16, i = 30 and no flags set, the agent
        // stops, Fire is triggered and fireOK locks further attacks.
        if (ran < 5 && distance > 5 && distance < maxShoothingDistance && i < 40 && fireOK == false && dodgeOK == false && dodgeLOK == false && dodgeROK == false && foward == false )
        {
            if (navMeshAgent.isOnNavMesh == true)
            {
                navMeshAgent.isStopped = true;
            }
            
            anim.SetTrigger("Fire");
            fireOK = true;
           
        }
        // Close range: when i falls in 45 to 54 (10%) and a further 1-in-80 roll passes, a back
        // dodge starts; the agent is disabled now, but dodgeOK, which drives the FixedUpdate
        // slide, is only set 0.4 seconds later by DOK.
        if (distance > 0 && distance <= 5)
        {
            if (i >= 45 && i < 55 && dodgeOK == false && fireOK == false
            && dodgeLOK == false && dodgeROK == false && foward == false && UnityEngine.Random.Range(0, 80) == 0)
            {
                Invoke("DOK", 0.4f);
                walkOK = false;
                navMeshAgent.enabled = false;
                
                anim.SetBool("Walk", false);
                anim.SetTrigger("Dodge");
            }
            // On i of 75 or more (25%), ran2 from 0 to 9 chooses one action: 1 is a back dodge
            // with an extra 1-in-80 roll, 2 a left dodge, 3 a right dodge, 4 Combo, 5 Combo2, and
            // 6 to 9 stop and idle. All except the stop need attackOK, and 0 does nothing.
            if (i >= 75)
            {
                int ran2 = UnityEngine.Random.Range(0, 10);
                if (attackOK == true && ran2 == 1 && dodgeOK == false && fireOK == false
                && dodgeLOK == false && dodgeROK == false && foward == false && UnityEngine.Random.Range(0, 80) == 0)
                {
                    Invoke("DOK", 0.4f);
                    walkOK = false;
                    navMeshAgent.enabled = false;
                    anim.SetBool("Walk", false);
                    anim.SetTrigger("Dodge");
                }

                if (attackOK == true && ran2 == 2 && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false)
                {
                    Invoke("DLOK", 0.4f);
                    walkOK = false;
                    navMeshAgent.enabled = false;
                    anim.SetBool("Walk", false);
                    anim.SetTrigger("DodgeL");
                }
                if (attackOK == true && ran2 == 3 && dodgeROK == false && fireOK == false && dodgeLOK == false && dodgeOK == false && foward == false)
                {
                    Invoke("DROK", 0.4f);
                    navMeshAgent.enabled = false;
                    walkOK = false;
                    anim.SetBool("Walk", false);
                    anim.SetTrigger("DodgeR");
                }
                if (attackOK == true && ran2 == 4 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false && dodgeOK == false)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo");
                }
                if (attackOK == true && ran2 == 5 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false && dodgeOK == false)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo2");
                }
                if (ran2 >= 6)
                {
                    if (navMeshAgent.isOnNavMesh == true)
                    {
                        navMeshAgent.isStopped = true;
                    }
                    walkOK = false;
                    anim.SetBool("Walk", false);

                }

            }
        }
        // The body turns toward enemyTarget every call, whatever was chosen above.
        Quaternion rotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateSpeed);
     
        int ran3 = UnityEngine.Random.Range(0, 450);
        int j= UnityEngine.Random.Range(0, 100);
        // The second ranged roll reaches as far as 150 units, so shots can start well beyond
        // maxShoothingDistance; it is skipped if the first round already set fireOK.
        if (distance > 5 && distance < 150 && j < 40 && fireOK == false && dodgeOK == false && dodgeLOK == false && dodgeROK == false && foward == false )
        {
            if (navMeshAgent.isOnNavMesh == true)
            {
                navMeshAgent.isStopped = true;
            }    
            anim.SetTrigger("Fire");
            fireOK = true;

        }
        // The second close-range round uses j of 70 or more (30%) for the same ran2 table as
        // above.
        if (distance <= 5)
        {
            if (j >= 45 && j < 55 && dodgeOK == false && fireOK == false && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false && UnityEngine.Random.Range(0, 80) == 0)
            {
                Invoke("DOK", 0.4f);
                walkOK = false;
                navMeshAgent.enabled = false;
                anim.SetBool("Walk", false);
                anim.SetTrigger("Dodge");
            }
            if (j >= 70)
            {
                int ran2 = UnityEngine.Random.Range(0, 10);
                if (attackOK == true && ran2 == 1 && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false && UnityEngine.Random.Range(0, 80) == 0)
                {
                    Invoke("DOK", 0.4f);
                    walkOK = false;
                    navMeshAgent.enabled = false;
                    anim.SetBool("Walk", false);
                    anim.SetTrigger("Dodge");

                }

                if (attackOK == true && ran2 == 2 && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false) 
                {
                    Invoke("DLOK", 0.4f);
                    walkOK = false;
                    navMeshAgent.enabled = false;
                    anim.SetBool("Walk", false);
                    anim.SetTrigger("DodgeL");

                }
                if (attackOK == true && ran2 == 3 && fireOK == false && dodgeLOK == false && dodgeROK == false && dodgeOK == false && foward == false) 
                {
                    Invoke("DROK", 0.4f);
                    walkOK = false;
                    navMeshAgent.enabled = false;
                    anim.SetBool("Walk", false);
                    anim.SetTrigger("DodgeR");

                }

                if (attackOK == true && ran2 == 4 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false && dodgeOK == false)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo");
                }
                if (attackOK == true && ran2 == 5 && fireOK == false && dodgeLOK == false && dodgeROK == false && foward == false && dodgeOK == false)
                {
                    fireOK = true;
                    anim.SetTrigger("Combo2");
                }
                if (ran2 >= 6)
                {
                    if (navMeshAgent.isOnNavMesh == true)
                    {
                        navMeshAgent.isStopped = true;
                    }
                    walkOK = false;
                    anim.SetBool("Walk", false);

                }
            }
        }
    }
    /// <summary>
    /// DOK, DLOK and DROK are invoked 0.4 seconds after a dodge trigger; from then on, FixedUpdate
    /// slides the body until CharaOn, DodgeReset or the priority block in Update clears the flag.
    /// </summary>
    void DOK()
    {
        dodgeOK = true;
    }
    void DLOK()
    {
        dodgeLOK = true;
    }
    void DROK()
    {
        dodgeROK = true;
    }
    public void DodgeReset()
    {
        dodgeROK = false;
        dodgeOK = false;
        dodgeLOK = false;
    }
    /// <summary>
    /// Unlike the dodges in UpdateAttack, this sets the flag at once and clears it after 0.4
    /// seconds, and it leaves the agent enabled, so FixedUpdate only slides the body if the agent
    /// was already off.
    /// </summary>
    public void TreeEscape1()
    {
        if (!dodgeLOK)
        {
            dodgeLOK = true;
            walkOK = false;

            anim.SetBool("Walk", false);
            anim.SetTrigger("DodgeL");
            Invoke("DodgeDelayL", 0.4f);
        }
    }
    public void TreeEscape2()
    {
        if (!dodgeROK)
        {
            dodgeROK = true;
            walkOK = false;

            anim.SetBool("Walk", false);
            anim.SetTrigger("DodgeR");
            Invoke("DodgeDelayR", 0.4f);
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
    
  
    void FireDelay()
    {
        fireOK = false;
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
    /// Only Enemy-tagged archers take hits, from SwordP or SwordF colliders; damageOnce blocks
    /// repeat hits until DamageOff or DamageDelay. The amount is playerAP minus enemyDP, which this
    /// class leaves at zero, so after the first full Update a hit passes 15.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (killOnce)
        {
            anim.SetTrigger("Death");
            return;
        }
        if (this.gameObject.tag == "Enemy")
        {
            if (other.gameObject.tag == "SwordP" && damageOnce == false)
            {
                damageOnce = true;
                
                anim.CrossFade("damage_A", 0.2f);
                GetComponent<EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP - enemyDP, other, null);
            }
            if (other.gameObject.tag == "SwordF"&& damageOnce == false)
            {
                damageOnce = true;

                anim.CrossFade("damage_A", 0.2f);
                GetComponent<EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP - enemyDP, other, null);

            }
        }

    }
    public void ShieldE()
    {
       
    }
    public void GetUp()
    {
        anim.SetTrigger("UP");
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
    public void AttackNumberPlus() {
      
    }
    public void DodgeNumberPlus() {
      
    }
    /// <summary>
    /// Re-arms hit detection after damageOnce was set in OnTriggerEnter.
    /// </summary>
    public void DamageOff() {
        damageOnce = false;
    }
    void DamageDelay()
    {
        damageOnce = false;
    }
    public void DodgeP() {
      
    }
}
