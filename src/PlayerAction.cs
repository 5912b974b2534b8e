/*
 * Drives the player in a Unity scene: combat input, dodges and dashes, stamina, camera glides,
 * background music, animator choice, ground correction, hit handling and pickups. Update first
 * copies flags from the GameManager, and in the ending or pre-start state it only switches music
 * and returns. Otherwise it picks the active music object, reads lock-on input, and turns dodge
 * flags into a timed dash through StartDash and PerformDash, while coroutines clear those flags.
 * FixedUpdate advances the camera glides and stamina regeneration, and LateUpdate keeps the player
 * on the ground and facing the lock-on target. Trigger callbacks apply blocked or unblocked hits,
 * using damageOnce plus a delayed DamageDelay so each hit counts once, and they also handle heal,
 * cage, gem, terminal and shop objects.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Tiny;
using UnityEngine;

public class PlayerAction : MonoBehaviour
{
    Animator anim;

    /// <summary>
    /// True from the attack button press until AttackDelay runs. While it is set, new attack input
    /// is ignored, stamina regeneration time stops accumulating unless stamina is empty, and the
    /// sword trail is allowed to stay on.
    /// </summary>
    bool attackOK;

    GameObject sword;
    BoxCollider swordB;
    AudioSource audioSource;
    GameObject gameManager;
    GameManager manager;

    public AudioClip swordSwingSound;
    public AudioClip blockSound;

    PlayerController playerC;


    bool shieldOK;
    bool dodgeOK;
    /// <summary>
    /// Set by the first hit or block in OnTriggerEnter and cleared 0.2 s later by DamageDelay.
    /// While it is set, further hits are ignored and attack and magic input are blocked.
    /// </summary>
    bool damageOnce;
    bool death;

    ThirdPersonCameraWithLockOn.ThirdPersonCamera thirdC;
    GameObject lockOnTarget;

    bool lockOn;

    /// <summary>
    /// Direction flags for a right, left or back dodge. Update sets at most one per press,
    /// StartDash reads them to pick the dash direction, and the DodgeR1, DodgeL1 and DodgeB1
    /// coroutines clear them.
    /// </summary>
    bool dodgeROK;
    bool dodgeLOK;
    bool dodgeBOK;

    ThirdPersonCameraWithLockOn.ThirdPersonCamera.CamStates camstate;

    /// <summary>
    /// Each of these holds the attack value most recently read from the enemy that hit the player,
    /// grouped by weapon tag in OnTriggerEnter.
    /// </summary>
    float enemyAttackP1;
    float enemyAttackP2;
    float enemyAttackP3;
    float enemyAttackP4;
    float enemyAttackP5;
    float enemyAttackP6;
    float defenseP;
    /// <summary>
    /// Starts at GameManager.staminaMax. Lock-on combat input is only read while it is above 10,
    /// and it is lowered by StaminaMinus and StaminaMinus2.
    /// </summary>
    float stamina;
    /// <summary>
    /// Seconds counted toward regeneration. FixedUpdate begins refilling once it passes 2,
    /// StaminaOn once it passes 1.5, and attacks and StaminaMinus2 set it back to zero.
    /// </summary>
    float regainTime;
    float staminaMax;

    int currentSword;

    bool landing;

    /// <summary>
    /// A shared debounce for the voice toggle and the potion input. ButtonDelay clears it 1.5 s or
    /// 0.6 s after it is set.
    /// </summary>
    bool buttonOnce;

    bool useMagic;

    bool inSave;

    float bossAttackPoint;

    CharacterController chara;

    /// <summary>
    /// Counts blocked hits. DefenseCount reads it and DefenseReset sets it back to zero.
    /// </summary>
    int defenseCount;

    float health;

    SimplePlayerHealth pHealth;

    public RuntimeAnimatorController animController1;
    public RuntimeAnimatorController animController2;
    public RuntimeAnimatorController animController3;

    public RuntimeAnimatorController animController4;

    /// <summary>
    /// Downward acceleration applied to move.y in PreventGroundPenetration while the controller is
    /// not grounded.
    /// </summary>
    private float gravity = 500;  // 重力の大きさ


    public AudioClip healSound;
    public AudioClip saveSound;


    public GameObject mainCamera;
    public GameObject neckPosition;
    public GameObject normalPosition;
    public GameObject mainCamera2;

    AudioListener audioL1;
    AudioListener audioL2;

    CameraFilterPack_Blur_Radial_Fast dashEffectLR;

    bool terminalOn;
    bool scanOnce;

    bool attackOK2;

    public GameObject bgm1;
    public GameObject bgm2;
    public GameObject bgm3;
    public GameObject bgm4;

    public GameObject bgm5;

    bool isDodging;

    bool attackPlus;

    /// <summary>
    /// Lengths in seconds of the two camera glides: duration for MoveCamera and duration2 for
    /// MoveCamera2.
    /// </summary>
    public float duration = 1.0f;
    public float duration2 = 1.0f;

    /// <summary>
    /// A dash moves dashSpeed units per second for dashDuration seconds. With the defaults that is
    /// 25 × 0.5 = 12.5 units.
    /// </summary>
    public float dashSpeed = 25f;
    public float dashDuration = 0.5f;
    public float dashCooldown = 2f;


    /// <summary>
    /// While true, Update disables the CharacterController and calls PerformDash every frame until
    /// dashTime runs out.
    /// </summary>
    private bool isDashing;
    private Vector3 dashDirection = Vector3.zero;
    private float dashTimeRemaining = 0f;
    private float dashCooldownRemaining = 0f;

    Vector3 ido;

    public float rotationSpeed = 150f;
    public float antiSinkForce = 10f;


    bool inFloat;
    Rigidbody rb;

    public Terrain terrain;

    public float upwardAdjustmentSpeed = 9f;
    public float groundCheckDistance = 1f; // キャラがGroundかを確認するための距離
    public float groundFollowSpeed = 10f;
    bool gameStart;
    bool endingOK;


    public float rayDistance = 5f;


    Camera mainCamP;

    public GameObject animCamera;
    Camera animC;
    ThirdPersonCameraWithLockOn.ThirdPersonCamera animT;

    public Transform target;

    public AudioClip dashSound;

    Trail trailEffect;


    public GameObject magic;
    public GameObject magicPoint;
    public AudioClip magicSound;

    public GameObject slashObj;

    public GameObject slashP1;
    public GameObject slashP2;

    bool effectOn;

    CameraFilterPack_Blur_Focus effectF;

    public LayerMask groundLayer;

    public float upwardForce = 50f;

    bool inField;

    bool isMoving;

    bool isMoving2;
    Vector3 startPosition;
    Vector3 startPosition2;
    /// <summary>
    /// Shared by both camera glides. StartMove and StartMove2 both reset it to zero.
    /// </summary>
    float elapsedTime;

    bool rtButtonPressed;

    bool inShop;

    SphereCollider spiS;

    bool isDashing2;

    int potionNumber;

    /// <summary>
    /// Toggled by the LTRT axis, and decides the text shown on voiceText.
    /// </summary>
    bool battleVoiceOn;
    float dashTime;

    /// <summary>
    /// Allows only one cage pickup per 1.5 s. ItemD clears it.
    /// </summary>
    bool itemOK;

    private Vector3 move;


    public AudioClip[] battleVoices;

    public AudioClip[] damageVoices;

    public AudioSource battleVoiceSource;

    public AudioClip voiceSound;
    public GameObject voiceText;

    CharacterController controller;

    bool inHome;

    // Start is called before the first frame update
    void Start()
    {
        // Caches components and scene objects. The camera and audio objects must be assigned in
        // the inspector, or the GetComponent calls here throw.
        rb = GetComponent<Rigidbody>();
        chara = GetComponent<CharacterController>();
        magicPoint = transform.Find("MagicP").gameObject;
        lockOn = true;
        dashEffectLR = mainCamera.GetComponent<CameraFilterPack_Blur_Radial_Fast>();
        dashEffectLR.enabled = false;
        effectF = mainCamera.GetComponent<CameraFilterPack_Blur_Focus>();
        effectF.enabled = false;
        stamina = GameManager.staminaMax;
        pHealth = GetComponent<SimplePlayerHealth>();
        // The sword is found by its full bone path. If any bone name changes, Find returns null
        // and reading .gameObject throws a NullReferenceException.
        sword = transform.Find("root/pelvis/spine_01/spine_02/spine_03/spine_04/spine_05/clavicle_r/upperarm_r/lowerarm_r/hand_r/DummySword/Short sword").gameObject;
        swordB = sword.GetComponent<BoxCollider>();
        swordB.enabled = false;
        trailEffect = sword.GetComponent<Trail>();
        trailEffect.enabled = false;
        controller = GetComponent<CharacterController>();
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        audioSource = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        playerC = GetComponent<PlayerController>();
        thirdC = mainCamera2.GetComponent<ThirdPersonCameraWithLockOn.ThirdPersonCamera>();
        mainCamP = mainCamera.GetComponent<Camera>();
        audioL1 = mainCamera.GetComponent<AudioListener>();
        audioL2 = mainCamera2.GetComponent<AudioListener>();
        // Only mainCamera2's listener is used. Update keeps audioL1 off and audioL2 on in both
        // lock-on branches.
        audioL1.enabled = false;
        animC = animCamera.GetComponent<Camera>();
        // The glide camera stays off until a Joystick1Button9 press or EnemyDead starts a move.
        animC.enabled = false;
        animT = animCamera.GetComponent<ThirdPersonCameraWithLockOn.ThirdPersonCamera>();
    }

    // Update is called once per frame
    void Update()
    {


        // These flags are refreshed before any early return, so the ending and pre-start checks
        // below always use the GameManager's current state.
        effectOn = manager.InEffect();

        potionNumber = manager.PotionNum();

        inField = manager.InField();

        gameStart = manager.GameStart();

        attackPlus = manager.AttackPlus();

        endingOK = manager.EndingOK();

        // The ending state only plays bgm5 and returns. All input, camera and physics logic is
        // skipped.
        if (endingOK == true)
        {
            bgm1.SetActive(false);
            bgm2.SetActive(false);
            bgm3.SetActive(false);
            bgm4.SetActive(false);
            bgm5.SetActive(true);
            return;
        }

        // Before the game starts only the first track plays. Returning here skips input and the
        // camera-state refresh further down.
        if (!gameStart)
        {
            bgm1.SetActive(true);
            bgm2.SetActive(false);
            bgm3.SetActive(false);
            bgm4.SetActive(false);
            return;
        }

        // Floating selects animController3 and suppresses the free-roam music below.
        inFloat = manager.InFloat();
        // ボタンが押された場合にカメラの移動を開始する
        if (Input.GetKeyDown(KeyCode.Joystick1Button9) && !isMoving && camstate == ThirdPersonCameraWithLockOn.ThirdPersonCamera.CamStates.Free)
        {
            lockOn = true;
            animC.enabled = true;
            animT.enabled = false;
            StartMove(); // カメラの移動を開始するメソッドを呼び出す
        }

        // ボタンが押された場合にカメラの移動を開始する
        if (Input.GetKeyDown(KeyCode.Joystick1Button9) && !isMoving2 && camstate == ThirdPersonCameraWithLockOn.ThirdPersonCamera.CamStates.LockOn)
        {
            lockOn = false;
            animC.enabled = true;
            animT.enabled = false;
            StartMove2(); // カメラの移動を開始するメソッドを呼び出す
        }

        // StartDash does nothing while isDashing is set, so holding a flag cannot restart a dash.
        // A right dodge flag clears after 0.1 + 0.2 = 0.3 s, before the 0.5 s dash ends.
        if (dodgeLOK == true || dodgeROK == true || dodgeBOK == true || isDashing2 == true)
        {
            StartDash();
        }

        if (isDashing)
        {
            // The CharacterController is switched off so that PerformDash's direct transform
            // writes take effect. It is switched back on in LateUpdate's below-ground snap and in
            // PreventGroundPenetration.
            chara.enabled = false;
            PerformDash();
        }

        // Maximum stamina and defense are static GameManager values, read again every frame so
        // that upgrades apply at once.
        staminaMax = GameManager.staminaMax;
        defenseP = GameManager.currentDefensePoint;

        lockOnTarget = thirdC.LockTarget();

        camstate = thirdC.Camstate;

        controller = GetComponent<CharacterController>();

        // Free-roam music, used only with no lock target and not floating: bgm1 normally, or bgm3
        // when attackPlus is set.
        if (!inFloat && camstate == ThirdPersonCameraWithLockOn.ThirdPersonCamera.CamStates.Free && lockOnTarget == null)
        {
            if (attackPlus == false)
            {
                bgm1.SetActive(true);
                bgm3.SetActive(false);
                bgm2.SetActive(false);
                bgm4.SetActive(false);
            }
            else
            {
                bgm3.SetActive(true);
                bgm1.SetActive(false);
                bgm2.SetActive(false);
                bgm4.SetActive(false);
            }

        }

        // Lock-on state uses a non-kinematic Rigidbody, so physics can move the player. Speed is
        // capped at 15. For example, a velocity of (20, 0, 0) becomes (15, 0, 0).
        if (camstate == ThirdPersonCameraWithLockOn.ThirdPersonCamera.CamStates.LockOn && lockOnTarget != null)
        {
            // Followingの処理
            Rigidbody rb = GetComponent<Rigidbody>();

            rb.isKinematic = false;


            // 速度の制限
            if (rb.velocity.magnitude > 15.0f)
            {
                rb.velocity = rb.velocity.normalized * 15.0f;
            }
            lockOn = true;
            if (animC.enabled == false)
            {
                mainCamP.enabled = true;
            }
            animT.enabled = false;

            if (attackPlus == false)
            {
                bgm2.SetActive(true);
                bgm4.SetActive(false);
                bgm1.SetActive(false);
                bgm3.SetActive(false);
            }
            else
            {
                bgm4.SetActive(true);
                bgm2.SetActive(false);
                bgm3.SetActive(false);
                bgm1.SetActive(false);
            }

            audioL1.enabled = false;
            audioL2.enabled = true;


            // キャラクターのY座標が地表面より下にある場合の補正
            Vector3 earth = transform.position;
            // First correction: if the player is below the active terrain, velocity is cleared and
            // an upward impulse of upwardForce is added.
            float targetYEarth = Terrain.activeTerrain.SampleHeight(transform.position);

            if (earth.y < targetYEarth)
            {
                // 地面に留まるようにY座標を補正
                Vector3 correctedPos = new Vector3(transform.position.x, targetYEarth, transform.position.z);
                rb.velocity = Vector3.zero; // 一旦速度をゼロにリセット
                rb.AddForce(Vector3.up * upwardForce, ForceMode.Impulse);
            }

            Vector3 pos = transform.position; // 現在のプレイヤーの位置
            // Second correction against the assigned terrain field. At 60 fps, t = 0.0167 × 9 ≈
            // 0.15, so about 15% of the gap closes each frame.
            float targetY = terrain.SampleHeight(pos); // 地面の高さを取得
            if (pos.y < targetY)
            {
                // 地面より下にめり込んでいる場合は、徐々に地面に向かってY座標を調整
                pos.y = Mathf.Lerp(transform.position.y, targetY, Time.deltaTime * upwardAdjustmentSpeed);
                transform.position = pos; // 新しいY座標をキャラクターの位置に設定
            }

        }
        else
        {
            // Outside lock-on the Rigidbody goes kinematic. Only the lock-on track for the current
            // attackPlus state is turned off, because the free-roam block above has already chosen
            // bgm1 or bgm3.
            GetComponent<Rigidbody>().isKinematic = true;

            lockOn = false;
            audioL1.enabled = false;
            audioL2.enabled = true;
            if (attackPlus == false)
            {
                bgm2.SetActive(false);
            }
            else
            {
                bgm4.SetActive(false);
            }
            mainCamP.enabled = false;
        }

        if (lockOnTarget == null)
        {
            lockOn = false;
        }

        // Keeps the trail off whenever no attack is in progress, including after AttackDelay,
        // which only turns off the collider.
        if (attackOK == false)
        {
            trailEffect.enabled = false;
        }


        // Combat input is only read while locked onto a live target with stamina above 10. Stamina
        // is not spent here; callers of StaminaMinus reduce it.
        if (camstate == ThirdPersonCameraWithLockOn.ThirdPersonCamera.CamStates.LockOn && lockOnTarget != null && stamina > 10.0f)
        {
            if (Input.GetKeyDown(KeyCode.Joystick1Button0) && attackOK == false && damageOnce == false)
            {
                // Resetting regainTime makes regeneration wait the full 2 s again after each
                // swing.
                regainTime = 0.0f;
                attackOK = true;
                anim.SetTrigger("Attack");
            }

            if (Input.GetKeyDown(KeyCode.Joystick1Button5) && attackOK2 == false && damageOnce == false)
            {
                regainTime = 0.0f;
                attackOK2 = true;
                anim.SetTrigger("Magic");
                // Magic has a fixed 3 s cooldown. AttackDelay2 clears attackOK2.
                Invoke("AttackDelay2", 3f);
            }

            // The shield is set once while the button is held and cleared only on release. ShieldE
            // and ShieldDelay can also clear it early, after which a held button sets it again.
            if (Input.GetKey(KeyCode.Joystick1Button4) && shieldOK == false && useMagic == false)
            {
                shieldOK = true;
                anim.SetBool("Shield", true);
            }
            else if (!Input.GetKey(KeyCode.Joystick1Button4))
            {
                shieldOK = false;
                anim.SetBool("Shield", false);
            }


            // Dodges are chosen by raw stick input in this order: right if H > 0, left if H < 0,
            // back if H is 0 and V ≤ 0, forward dash if V > 0. With H = 0.5 and V = 0.5, the right
            // dodge sets dodgeROK first, so the forward test below fails in the same frame.
            float moveH = Input.GetAxisRaw("Horizontal");

            if (Input.GetKeyDown(KeyCode.Joystick1Button1) && dodgeROK == false && moveH > 0 && dodgeLOK == false && dodgeBOK == false && isDashing == false && isDodging == false)
            {
                dodgeROK = true;
                anim.SetTrigger("DodgeR");
                // Each dodge makes the Rigidbody non-kinematic. DodgeDelay and DodgeDelay2 to
                // DodgeDelay5 turn it kinematic again.
                GetComponent<Rigidbody>().isKinematic = false;
                StartCoroutine(DodgeR1());
            }

            if (Input.GetKeyDown(KeyCode.Joystick1Button1) && dodgeLOK == false && moveH < 0 && dodgeBOK == false && dodgeROK == false && isDashing == false && isDodging == false)
            {
                dodgeLOK = true;
                anim.SetTrigger("DodgeL");
                GetComponent<Rigidbody>().isKinematic = false;
                StartCoroutine(DodgeL1());
            }

            float moveV = Input.GetAxisRaw("Vertical");

            if ((Input.GetKeyDown(KeyCode.Joystick1Button1) && dodgeBOK == false && dodgeROK == false && dodgeLOK == false && moveH == 0 && moveV == 0 && isDashing == false && isDodging == false) || (Input.GetKeyDown(KeyCode.Joystick1Button1) && dodgeBOK == false && dodgeROK == false && dodgeLOK == false && moveH == 0 && moveV < 0 && isDashing == false && isDodging == false))
            {
                dodgeBOK = true;
                anim.SetTrigger("DodgeB");
                GetComponent<Rigidbody>().isKinematic = false;
                StartCoroutine(DodgeB1());
            }

            if (Input.GetKeyDown(KeyCode.Joystick1Button1) && isDashing2 == false && dodgeBOK == false && dodgeROK == false && dodgeLOK == false && moveV > 0 && isDodging == false)
            {
                isDashing2 = true;
                anim.SetTrigger("Dash");
                GetComponent<Rigidbody>().isKinematic = false;
                StartCoroutine(DodgeF1());
            }

        }


        // Both tests run in the same frame, but the first sets buttonOnce, so one press flips
        // battleVoiceOn only once. The next flip is allowed 1.5 s later.
        if (Input.GetAxisRaw("LTRT") > 0 && buttonOnce == false && battleVoiceOn == false)
        {
            buttonOnce = true;
            battleVoiceOn = true;
            audioSource.PlayOneShot(voiceSound);
            Invoke("ButtonDelay", 1.5f);
        }

        if (Input.GetAxisRaw("LTRT") > 0 && buttonOnce == false && battleVoiceOn == true)
        {
            buttonOnce = true;
            battleVoiceOn = false;
            audioSource.PlayOneShot(voiceSound);
            Invoke("ButtonDelay", 1.5f);
        }

        // The label is rewritten every frame from battleVoiceOn, so it is never out of step with
        // the flag.
        if (battleVoiceOn == true)
        {
            voiceText.GetComponent<TextMeshProUGUI>().text = "VOICE OFF";
        }
        else
        {
            voiceText.GetComponent<TextMeshProUGUI>().text = "VOICE ON";
        }




        health = pHealth.PHealth();

        // Controller choice: outside the field use animController4. In the field, floating uses 3,
        // otherwise lockOn chooses 2 and no lock-on chooses 1.
        if (inField == false)
        {
            anim.runtimeAnimatorController = animController4;
        }

        if (inField == true)
        {
            if (inFloat == false)
            {
                if (lockOn == false)
                {
                    anim.runtimeAnimatorController = animController1;
                }

                if (lockOn == true)
                {
                    anim.runtimeAnimatorController = animController2;
                }
            }

            if (inFloat == true)
            {
                anim.runtimeAnimatorController = animController3;
            }
        }


        // A potion is used on D-pad right only when no attack, shield, dodge or dash is active and
        // potionNumber is not zero. buttonOnce blocks repeats for 0.6 s.
        if (Input.GetAxisRaw("D_PADH") > 0 && buttonOnce == false && attackOK == false && shieldOK == false && dodgeBOK == false && dodgeLOK == false && dodgeROK == false && isDashing2 == false && potionNumber != 0)
        {
            buttonOnce = true;
            GetComponent<Animator>().SetBool("Potion", true);
            manager.UsePotionA();
            Invoke("ButtonDelay", 0.6f);
        }


    }



    /// <summary>
    /// Keeps the CharacterController above the active terrain. When more than 0.1 below it
    /// teleports up, and when at or above it re-enables the controller and applies gravity. Between
    /// those, e.g. terrain at 10 and player at 9.95, neither branch runs.
    /// </summary>
    void PreventGroundPenetration()
    {
        Vector3 pos = transform.position; // 現在のプレイヤーの位置
        float y = Terrain.activeTerrain.SampleHeight(transform.position); // 地面の高さを取得

        if (pos.y < y - 0.1f)
        {
            // 地面より下にめり込んでいる場合は、CharacterControllerを一時的に無効にして地面に修正
            chara.enabled = false;
            Vector3 correctedPos = new Vector3(transform.position.x, y, transform.position.z);
            transform.position = correctedPos;
            rb.velocity = Vector3.zero; // 一旦速度をゼロにリセット

            rb.AddForce(Vector3.up * upwardForce, ForceMode.Impulse);
        }

        if (pos.y >= y)
        {
            // 地面より上にある場合は、CharacterControllerを有効にし通常の移動を許可
            chara.enabled = true;
            rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
            
            if (chara.isGrounded)
            {
                // A small constant downward move keeps the controller grounded, instead of letting
                // move.y keep growing by gravity × deltaTime.
                move.y = -0.1f;
            }
            else
            {
                move.y -= gravity * Time.deltaTime;
            }
            chara.Move(move * Time.deltaTime);
        }
    }

    public void BackA()
    {
    }

    public void DodgeA()
    {
    }

    public bool AttackIn()
    {
        return attackOK;
    }

    public void DashS()
    {
        audioSource.PlayOneShot(dashSound);
    }

    /// <summary>
    /// Plays the return glide when a target dies during lock-on, using the camstate stored by the
    /// last Update.
    /// </summary>
    public void EnemyDead()
    {
        if (isMoving2 == false && camstate == ThirdPersonCameraWithLockOn.ThirdPersonCamera.CamStates.LockOn)
        {
            animC.enabled = true;
            animT.enabled = false;
            StartMove2(); // カメラの移動を開始するメソッドを呼び出す
        }
    }


    void StartMove()
    {
        startPosition = mainCamera2.transform.position; // 現在のカメラの位置を開始位置として取得
        elapsedTime = 0;
        isMoving = true;
    }

    void StartMove2()
    {
        // The return glide starts at target, the point the forward glide ends on.
        startPosition2 = target.position; // 現在のカメラの位置を開始位置として取得
        elapsedTime = 0;
        isMoving2 = true;
    }

    public void MidLT()
    {
    }

    void AttackDelay2()
    {
        attackOK2 = false;
    }

    /// <summary>
    /// Called from FixedUpdate, where Time.deltaTime gives the fixed step. With duration 1 and a
    /// 0.02 s step the glide takes 50 steps. If duration is 0, the else branch runs at once, so
    /// there is never a division by zero.
    /// </summary>
    void MoveCamera()
    {
        
        if (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration;
            animCamera.transform.rotation = transform.rotation;
            animCamera.transform.position = Vector3.Lerp(startPosition, target.position, t);
        }
        else
        {
            // The final step snaps exactly onto target and hands control back to the
            // ThirdPersonCamera on animCamera.
            animCamera.transform.position = target.position;
            isMoving = false;
            animT.enabled = true;
            animC.enabled = false;
            elapsedTime = 0;
        }

    }

    void MoveCamera2()
    {

        if (elapsedTime < duration2)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration2;
            animCamera.transform.rotation = transform.rotation;
            // The end point is read again each step, so the glide follows mainCamera2 even while
            // it moves.
            animCamera.transform.position = Vector3.Lerp(startPosition2, mainCamera2.transform.position, t);
        }
        else
        {
            elapsedTime = 0;
            animCamera.transform.position = mainCamera2.transform.position;
            animCamera.transform.rotation = transform.rotation;
            isMoving2 = false;
            // Ending the return glide clears lockOn. Update sets it again on its next lock-on
            // frame if a target is still held.
            lockOn = false;
            animT.enabled = true;
            animC.enabled = false;

        }

    }

    void ButtonDelay()
    {
        buttonOnce = false;
    }

    public void Shoot2()
    {
        audioSource.PlayOneShot(magicSound);
        // The spawned magic object is destroyed after 3 s.
        GameObject mP2 = Instantiate(magic, magicPoint.transform.position, magicPoint.transform.rotation);
        Destroy(mP2, 3);
    }

    public void Slash1()
    {
        GameObject sP1 = Instantiate(slashObj, slashP1.transform.position, slashP1.transform.rotation);
        Destroy(sP1, 0.4f); // オブジェクトを指定時間後に破壊
    }

    public void Slash2()
    {

    }

    public void Slash3()
    {
        GameObject sP2 = Instantiate(slashObj, slashP2.transform.position, slashP2.transform.rotation);
        Destroy(sP2, 0.4f); // オブジェクトを指定時間後に破壊
    }

    void FixedUpdate()
    {
        if (isMoving)
        {
            MoveCamera(); // カメラの移動を開始するメソッドを呼び出す
        }

        if (isMoving2)
        {
            MoveCamera2(); // カメラの移動を開始するメソッドを呼び出す
        }

        // Regeneration time grows while no attack is active or stamina is empty. After 2 s stamina
        // rises 20 per second. From 50 of 100 that means 2 s of waiting and then 2.5 s to fill,
        // after which regainTime resets.
        if (stamina <= 0 || attackOK == false)
        {
            regainTime += Time.deltaTime;
        }
        if (regainTime > 2)
        {
            stamina += 20 * Time.deltaTime;
            if (stamina >= staminaMax)
            {
                regainTime = 0.0f;
                stamina = staminaMax;
            }
        }
    }

    /// <summary>
    /// Moves the transform directly, so walls are not checked while the CharacterController is off.
    /// It ends by clearing isDashing, which lets StartDash run again.
    /// </summary>
    private void PerformDash()
    {
        if (dashTime > 0)
        {
            // 移動を処理（キャラクターの前方に加速して移動）
            transform.position += dashDirection * dashSpeed * Time.deltaTime;
            dashTime -= Time.deltaTime;
        }
        else
        {
            isDashing = false;
        }
    }

    /// <summary>
    /// Later flags override the direction set by earlier ones, though Update's input gating
    /// normally sets only one. The blur effects enabled here are turned off by the dodge coroutines
    /// or the DodgeDelay methods.
    /// </summary>
    private void StartDash()
    {
        if (!isDashing)
        {

            if (dodgeLOK == true)
            {
                dashEffectLR.enabled = true;
                dashEffectLR.Left();
                dashDirection = -transform.right;
            }

            if (dodgeROK == true)
            {
                dashEffectLR.enabled = true;
                dashEffectLR.Right();
                dashDirection = transform.right;
            }

            if (dodgeBOK == true)
            {
                effectF.enabled = true;
                dashDirection = -transform.forward;
            }

            if (isDashing2 == true)
            {
                effectF.enabled = true; 
                dashDirection = transform.forward;
            }
            isDashing = true;
            dashTime = dashDuration;
        }
    }



    IEnumerator DodgeR1()
    {
        // isDodging blocks every new dodge or dash press for 0.1 s. The direction flag stays set a
        // further 0.2 s, and the other direction tests check it, so no second dodge starts in that
        // time.
        isDodging = true;
        yield return new WaitForSeconds(0.1f);
        isDodging = false;
        yield return new WaitForSeconds(0.2f);
        dodgeROK = false;
        dashEffectLR.enabled = false;

    }

    IEnumerator DodgeL1()
    {
        isDodging = true;
        yield return new WaitForSeconds(0.1f);
        isDodging = false;
        yield return new WaitForSeconds(0.2f);
        dodgeLOK = false;
        dashEffectLR.enabled = false;

    }

    IEnumerator DodgeB1()
    {
        isDodging = true;
        yield return new WaitForSeconds(0.1f);
        isDodging = false;
        // The back dodge releases its flag sooner than the side dodges: 0.14 s in total instead of
        // 0.3 s.
        yield return new WaitForSeconds(0.04f);
        dodgeBOK = false;
        effectF.enabled = false;

    }

    IEnumerator DodgeF1()
    {
        isDodging = true;
        yield return new WaitForSeconds(0.1f);
        isDodging = false;
        // The forward dash releases isDashing2 after 0.24 s in total, which ends its StartDash
        // calls from Update.
        yield return new WaitForSeconds(0.14f);
        isDashing2 = false;
        effectF.enabled = false;

    }

    public void AnimE()
    {
    }

    public void ShieldE()
    {
        shieldOK = false;
    }

    public float StaminaPass()
    {
        return stamina;
    }


    /// <summary>
    /// Runs only during lock-on. It snaps the player to the ground found by a 10-unit ray cast down
    /// from 1 unit above, then turns the player toward the target. If the ray misses, groundHeight
    /// stays at the player's own y and no correction happens.
    /// </summary>
    void LateUpdate()
    {

        if (camstate == ThirdPersonCameraWithLockOn.ThirdPersonCamera.CamStates.LockOn && lockOnTarget != null)
        {
            // Raycastした初期の高さを0としあつかうため
            float groundHeight = transform.position.y;

            // 地面の高さを取得するためのRaycast
            RaycastHit hit;
            if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 10f, groundLayer))
            {
                groundHeight = hit.point.y;
            }

            float posY = transform.position.y;
            // The ±0.1 dead band stops the player from jittering around the ground height. Below
            // it the player teleports up, with the controller off during the move. Above it the
            // player eases down at 5 × deltaTime per frame.
            if (posY < groundHeight-0.1f) // -0.1でバタつき防止
            {

                // キャラクターのコライダーを無効にして地面に埋まらないようにする
                chara.enabled = false;

                // CharacterControllerのY座標を地面に合わせて調整
                Vector3 correctedPos = new Vector3(transform.position.x, groundHeight, transform.position.z);
                transform.position = correctedPos;

                // CharacterControllerを再度有効にすることで物理演算と衝突を適切に処理
                chara.enabled = true;
            }
            else if (posY > groundHeight+0.1f) // 同様で+0.1
            {
                // 着地時に滑らかに地面に合わせる
                Vector3 correctedPos = new Vector3(transform.position.x, groundHeight, transform.position.z);
                transform.position = Vector3.Lerp(transform.position, correctedPos, Time.deltaTime * 5.0f);
            }

            Vector3 targetPosition = transform.position;
            Vector3 lockOnPosition = lockOnTarget.transform.position;
            Vector3 direction = lockOnPosition - targetPosition;
            // The direction has its y zeroed so the player only turns around the vertical axis.
            // The distance check below still uses the full 3D distance.
            direction.y = 0;  // Y軸の回転を除外

            // 最小距離を設定してすり抜けを防ぐ2
            float minDistance = 1.0f;

            // プレイヤーとロックオンターゲットの距離を計算
            float distance = Vector3.Distance(targetPosition, lockOnPosition);

            // プレイヤーとターゲットの距離が最小距離を超えている場合のみ回転を行う
            if (distance > minDistance)
            {
                // ターゲット方向を向く
                if (direction != Vector3.zero)  // ゼロベクトルへの回転を防ぐ
                {
                    Quaternion targetRotation = Quaternion.LookRotation(direction);
                    // Quaternion.Slerp clamps t to 1. At 60 fps, 0.0167 × 150 ≈ 2.5, so the player
                    // faces the target almost immediately.
                    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
                }
            }
        }
    }

    public GameObject lockTargets()
    {
        return lockOnTarget;
    }

    /// <summary>
    /// The ray starts 1 unit above the feet and, with the default groundCheckDistance of 1, ends
    /// exactly at the feet. Ground lower than the feet is not found, and nothing changes.
    /// </summary>
    private void AdjustToGround()
    {
        RaycastHit hit;
        Ray ray = new Ray(transform.position + Vector3.up, Vector3.down);
        if (Physics.Raycast(ray, out hit, groundCheckDistance, groundLayer))
        {
            float groundY = hit.point.y;
            Vector3 groundPos = new Vector3(transform.position.x, groundY, transform.position.z);
            transform.position = Vector3.Lerp(transform.position, groundPos, Time.deltaTime * groundFollowSpeed);
        }
    }

    /// <summary>
    /// Takes 10 and clamps at zero, e.g. 8 becomes 0. Unlike StaminaMinus2, it does not reset
    /// regainTime.
    /// </summary>
    public void StaminaMinus()
    {
        stamina -= 10.0f;
        if (stamina <= 0)
        {
            stamina = 0.0f;
        }
    }

    /// <summary>
    /// Small cost that also restarts the regeneration wait, so continued use keeps stamina from
    /// refilling.
    /// </summary>
    public void StaminaMinus2()
    {
        regainTime = 0.0f;
        stamina -= 2.0f;
        if (stamina <= 0)
        {
            stamina = 0.0f;
        }
    }

    public void StaminaReset()
    {
        // Sets stamina to exactly 100, whatever staminaMax is.
        stamina = stamina - stamina + 100.0f;
    }

    public void RegainZero()
    {
        regainTime = 0.0f;
    }

    /// <summary>
    /// An alternate regeneration for callers to run each frame. It reads as stamina &lt;= 0 ||
    /// (!attack &amp;&amp; !shi), because &amp;&amp; binds tighter. After 1.5 s it adds 35 per
    /// second up to 100. It shares regainTime with FixedUpdate.
    /// </summary>
    public void StaminaOn(bool attack, bool shi)
    {
        if (stamina <= 0 || attack == false && shi == false)
        {
            regainTime += Time.deltaTime;
        }
        if (regainTime > 1.5f)
        {
            stamina += 35 * Time.deltaTime;
            if (stamina >= 100.0f)
            {
                regainTime = 0.0f;
                stamina = 100.0f;
            }
        }
    }

    public void AnimEnd()
    {
    }

    public void End()
    {
    }

    public void DodgeEnd()
    {
    }

    public void StaminaOff()
    {
    }

    public bool LockStatus()
    {
        return lockOn;
    }

    /// <summary>
    /// AttackIn, AttackB, AttackOK and Attack all return the same attackOK flag.
    /// </summary>
    public bool AttackB()
    {
        return attackOK;
    }

    public bool ShieldOK()
    {
        return shieldOK;
    }

    public bool AttackOK()
    {
        return attackOK;
    }

    /// <summary>
    /// Turns the sword hitbox and its trail on, and BoxOff turns them off. Both do nothing if the
    /// sword was not found.
    /// </summary>
    public void BoxOn()
    {
        if (sword != null)
        {
            swordB.enabled = true;
            trailEffect.enabled = true;
        }
    }

    public void BoxOff()
    {
        if (sword != null)
        {
            swordB.enabled = false;
            trailEffect.enabled = false;
        }
    }

    public void SBoxOn()
    {
    }

    public void SBoxOff()
    {
    }

    /// <summary>
    /// Ends the current attack so a new one can start. The trail is turned off by Update once
    /// attackOK is false.
    /// </summary>
    public void AttackDelay()
    {
        if (sword != null)
        {
            swordB.enabled = false;
        }
        attackOK = false;
    }

    public void DodgeDelay()
    {
        dodgeOK = false;
        // Restores the kinematic Rigidbody used outside dodges. The numbered versions also clear
        // one dodge flag and its screen effect.
        GetComponent<Rigidbody>().isKinematic = true;
    }

    public void DodgeDelay2()
    {
        dashEffectLR.enabled = false;
        dodgeROK = false;
        GetComponent<Rigidbody>().isKinematic = true;
    }

    public void DodgeDelay3()
    {
        dashEffectLR.enabled = false;
        dodgeLOK = false;
        GetComponent<Rigidbody>().isKinematic = true;
    }

    public void DodgeDelay4()
    {
        effectF.enabled = false;
        dodgeBOK = false;
        GetComponent<Rigidbody>().isKinematic = true;
    }

    public void DodgeDelay5()
    {
        effectF.enabled = false;
        // Clears isDashing, which stops PerformDash at once even if dashTime is left.
        isDashing = false;
        GetComponent<Rigidbody>().isKinematic = true;
    }

    void ShieldDelay()
    {
        shieldOK = false;
    }

    public void SwordP()
    {
        audioSource.PlayOneShot(swordSwingSound);

        if (!effectOn)
        {
            if (battleVoiceOn == true)
            {
            }
        }
    }


    public bool DeathTrue()
    {
        return death;
    }

    public void DeathAnim()
    {
        // The camera is parented to the neck on every call. The Death trigger fires only once,
        // because death stays true, and OnTriggerEnter ignores all contacts after that.
        mainCamera.transform.parent = neckPosition.transform; //カメラの設定
        if (death == false)
        {
            death = true;
            anim.SetTrigger("Death");
        }
    }

    public void DodgeP()
    {
    }

    public void HealPotion()
    {
        manager.HealPotion();
    }
    public void DamageDelay()
    {
        damageOnce = false;
    }

    /// <summary>
    /// For each weapon tag the blocked test runs first. It sets damageOnce, so the unblocked test
    /// for the same tag fails in the same call. Unblocked damage is attack − defenseP, or attack ×
    /// 1.2 − defenseP with attackPlus. For example, 30 and 10 give 20, or 36 − 10 = 26.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.gameObject.tag);
        if (death)
        {
            return;
        }
        if (other.gameObject.tag == "BSword" && damageOnce == false && shieldOK == true)
        {
            defenseCount = defenseCount + 1;
            damageOnce = true;
            anim.SetTrigger("SDamage");
            audioSource.PlayOneShot(blockSound);
            Invoke("DamageDelay", 0.2f);
        }
        if (other.gameObject.tag == "BSword" && damageOnce == false && shieldOK == false)
        {
            damageOnce = true;
            if (effectOn == false)
            {
                if (battleVoiceOn == true)
                {
                }
            }
            // The enemy script is reached through the SwordRooter on the weapon. The tag fixes the
            // expected type, here EnemyA4. Boss1 and EnemyA2 are used for other tags.
            EnemyA4 enemy = other.gameObject.GetComponent<SwordRooter>().Rooter().GetComponent<EnemyA4>();
            enemyAttackP2 = enemy.EnemyAttackP();
            SimplePlayerHealth playerHealth = gameObject.GetComponent<SimplePlayerHealth>();
            if (attackPlus == false)
            {
                playerHealth.TakeDamage(transform.position, transform.position, enemyAttackP2 - defenseP, other, null);
            }
            else
            {
                playerHealth.TakeDamage(transform.position, transform.position, enemyAttackP2 * 1.20f - defenseP, other, null);

            }

            anim.CrossFade("LightHit", 0.2f);
            Invoke("DamageDelay", 0.2f);
        }
        if (other.gameObject.tag == "Punch" && damageOnce == false && shieldOK == true)
        {
            damageOnce = true;
            defenseCount = defenseCount + 1;
            anim.SetTrigger("SDamage");
            audioSource.PlayOneShot(blockSound);
            Invoke("DamageDelay", 0.2f);
        }
        if (other.gameObject.tag == "Punch" && damageOnce == false && shieldOK == false)
        {
            damageOnce = true;
            if (effectOn == false)
            {
                if (battleVoiceOn == true)
                {
                }
            }
            EnemyA4 enemy = other.gameObject.GetComponent<SwordRooter>().Rooter().GetComponent<EnemyA4>();
            enemyAttackP1 = enemy.EnemyAttackP();
            SimplePlayerHealth playerHealth = gameObject.GetComponent<SimplePlayerHealth>();
            // Punches go through TakeDamage2 and get no attackPlus multiplier.
            playerHealth.TakeDamage2(transform.position, transform.position, enemyAttackP1 - defenseP, other, null);
            anim.CrossFade("LightHit", 0.2f);
            Invoke("DamageDelay", 0.2f);
        }
        if (other.gameObject.tag == "GSword" && damageOnce == false && shieldOK == true)
        {
            defenseCount = defenseCount + 1;
            damageOnce = true;

            anim.SetTrigger("SDamage");
            audioSource.PlayOneShot(blockSound);
            Invoke("DamageDelay", 0.2f);
        }
        if (other.gameObject.tag == "GSword" && damageOnce == false && shieldOK == false)
        {
            damageOnce = true;
            if (effectOn == false)
            {
                if (battleVoiceOn == true)
                {
                }
            }
            EnemyA4 enemy = other.gameObject.GetComponent<SwordRooter>().Rooter().GetComponent<EnemyA4>();
            enemyAttackP3 = enemy.EnemyAttackP();
            SimplePlayerHealth playerHealth = gameObject.GetComponent<SimplePlayerHealth>();
            if (attackPlus == false)
            {
                playerHealth.TakeDamage(transform.position, transform.position, enemyAttackP3 - defenseP, other, null);
            }
            else
            {
                playerHealth.TakeDamage(transform.position, transform.position, enemyAttackP3 * 1.20f - defenseP, other, null);

            }
            anim.CrossFade("LightHit", 0.2f);
            Invoke("DamageDelay", 0.2f);
        }

        if (other.gameObject.tag == "SwordF" && damageOnce == false && shieldOK == true)
        {
            defenseCount = defenseCount + 1;
            damageOnce = true;
            anim.SetTrigger("SDamage");
            audioSource.PlayOneShot(blockSound);
            Invoke("DamageDelay", 0.2f);
        }
        if (other.gameObject.tag == "SwordF" && damageOnce == false && shieldOK == false)
        {
            damageOnce = true;
            if (effectOn == false)
            {
                if (battleVoiceOn == true)
                {
                }
            }
            Boss1 enemy = other.gameObject.GetComponent<SwordRooter>().Rooter().GetComponent<Boss1>();
            enemyAttackP3 = enemy.EnemyAttackP();
            SimplePlayerHealth playerHealth = gameObject.GetComponent<SimplePlayerHealth>();
            if (attackPlus == false)
            {
                playerHealth.TakeDamage(transform.position, transform.position, enemyAttackP3 - defenseP, other, null);
            }
            else
            {
                playerHealth.TakeDamage(transform.position, transform.position, enemyAttackP3 * 1.20f - defenseP, other, null);
            }

            anim.CrossFade("LightHit", 0.2f);
            Invoke("DamageDelay", 0.2f);
        }
        if (other.gameObject.tag == "Hammer" && damageOnce == false && shieldOK == true)
        {
            defenseCount = defenseCount + 1;
            damageOnce = true;

            anim.SetTrigger("SDamage");
            audioSource.PlayOneShot(blockSound);
            Invoke("DamageDelay", 0.2f);
        }

        if (other.gameObject.tag == "Hammer" && damageOnce == false && shieldOK == false)
        {
            damageOnce = true;
            if (effectOn == false)
            {
                if (battleVoiceOn == true)
                {
                }
            }
            EnemyA4 enemy = other.gameObject.GetComponent<SwordRooter>().Rooter().GetComponent<EnemyA4>();
            enemyAttackP4 = enemy.EnemyAttackP();
            SimplePlayerHealth playerHealth = gameObject.GetComponent<SimplePlayerHealth>();
            if (attackPlus == false)
            {
                playerHealth.TakeDamage(transform.position, transform.position, enemyAttackP4 - defenseP, other, null);
            }
            else
            {
                playerHealth.TakeDamage(transform.position, transform.position, enemyAttackP4 * 1.20f - defenseP, other, null);
            }
            anim.CrossFade("LightHit", 0.2f);
            Invoke("DamageDelay", 0.2f);
        }

        if (other.gameObject.tag == "ESword" && damageOnce == false && shieldOK == true)
        {
            defenseCount = defenseCount + 1;
            damageOnce = true;

            anim.SetTrigger("SDamage");
            audioSource.PlayOneShot(blockSound);
            Invoke("DamageDelay", 0.2f);
        }

        if (other.gameObject.tag == "ESword" && damageOnce == false && shieldOK == false)
        {
            damageOnce = true;
            if (effectOn == false)
            {
                if (battleVoiceOn == true)
                {
                }
            }
            // ESword hits always deal a flat 5, ignoring defenseP and attackPlus.
            gameObject.GetComponent<SimplePlayerHealth>().TakeDamage(transform.position, transform.position, 5.0f, other, null);
            anim.CrossFade("LightHit", 0.2f);
            Invoke("DamageDelay", 0.2f);
        }

        if (other.gameObject.tag == "BossSword" && damageOnce == false && shieldOK == true)
        {
            defenseCount = defenseCount + 1;
            damageOnce = true;
            anim.SetTrigger("SDamage");
            audioSource.PlayOneShot(blockSound);
            Invoke("DamageDelay", 0.2f);
        }
        if (other.gameObject.tag == "BossSword" && damageOnce == false && shieldOK == false)
        {
            damageOnce = true;
            if (effectOn == false)
            {
                if (battleVoiceOn == true)
                {
                }
            }
            EnemyA2 enemy = other.gameObject.GetComponent<SwordRooter>().Rooter().GetComponent<EnemyA2>();
            enemyAttackP5 = enemy.EnemyAttackP();
            SimplePlayerHealth playerHealth = gameObject.GetComponent<SimplePlayerHealth>();
            if (attackPlus == false)
            {
                playerHealth.TakeDamage(transform.position, transform.position, enemyAttackP5 - defenseP, other, null);
            }
            else
            {
                playerHealth.TakeDamage(transform.position, transform.position, enemyAttackP5 * 1.20f - defenseP, other, null);

            }
            anim.CrossFade("LightHit", 0.2f);
            Invoke("DamageDelay", 0.2f);
        }
        if (other.gameObject.tag == "BossSword2" && damageOnce == false && shieldOK == true)
        {
            defenseCount = defenseCount + 1;
            damageOnce = true;
            anim.SetTrigger("SDamage");
            audioSource.PlayOneShot(blockSound);
            Invoke("DamageDelay", 0.2f);
        }
        if (other.gameObject.tag == "BossSword2" && damageOnce == false && shieldOK == false)
        {
            Debug.Log("BIGBOSSPUNCH");
            damageOnce = true;
            if (effectOn == false)
            {
                if (battleVoiceOn == true)
                {
                }
            }

            EnemyA2 enemy = other.gameObject.GetComponent<SwordRooter>().Rooter().GetComponent<EnemyA2>();
            // The boss's second weapon also calls ColOff on the enemy before its attack value is
            // read.
            enemy.ColOff();
            enemyAttackP6 = enemy.EnemyAttackP();
            SimplePlayerHealth playerHealth = gameObject.GetComponent<SimplePlayerHealth>();
            if (attackPlus == false)
            {
                playerHealth.TakeDamage(transform.position, transform.position, enemyAttackP6 - defenseP, other, null);
            }
            else
            {
                playerHealth.TakeDamage(transform.position, transform.position, enemyAttackP6 * 1.20f - defenseP, other, null);

            }
            anim.CrossFade("LightHit", 0.2f);
            Invoke("DamageDelay", 0.2f);
        }

        //Item
        if (other.gameObject.tag == "Heal")
        {
            audioSource.PlayOneShot(healSound);
            gameObject.GetComponent<SimplePlayerHealth>().HPPlus(50);
            manager.Save();
            other.gameObject.SetActive(false);
        }

        // Cages 1 to 3 give creature indexes 0 to 2. itemOK allows one cage per 1.5 s, which is
        // also when the cage's parent object is destroyed.
        if (other.gameObject.tag == "Cage1" && !itemOK)
        {
            itemOK = true;
            manager.GetCreature(0);
            Destroy(other.gameObject.transform.parent.gameObject, 1.5f);
            Invoke("ItemD", 1.5f);
        }

        if (other.gameObject.tag == "Cage2" && !itemOK)
        {
            itemOK = true;
            manager.GetCreature(1);
            Destroy(other.gameObject.transform.parent.gameObject, 1.5f);
            Invoke("ItemD", 1.5f);
        }

        if (other.gameObject.tag == "Cage3" && !itemOK)
        {
            itemOK = true;
            manager.GetCreature(2);
            Destroy(other.gameObject.transform.parent.gameObject, 1.5f);
            Invoke("ItemD", 1.5f);
        }


        if (other.gameObject.tag == "Gem")
        {
            Destroy(other.gameObject);
        }

    }

    void ItemD()
    {
        itemOK = false;

    }

    void CharaDelay()
    {
        playerC.enabled = true;
    }

    /// <summary>
    /// Stay fires every physics step, so the flags make the terminal and shop open only once. The
    /// terminal resets on exit. The shop stays blocked until ShopOff's coroutine finishes.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Terminal" && terminalOn == false)
        {
            terminalOn = true;
            manager.TerminalBegin();
        }

        if (other.gameObject.tag == "Shop" && !inShop)
        {
            inShop = true;
            // The shop's SphereCollider is cached so ShopOff can disable it. ShopOff must
            // therefore follow a shop contact, because spiS is only assigned here.
            spiS = other.gameObject.GetComponent<SphereCollider>();
            manager.ShopOpen();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Terminal" && terminalOn == true)
        {
            terminalOn = false;
            manager.TerminalStop();
        }
    }

    /// <summary>
    /// Disables the shop trigger for 10 s. After that, SOff re-enables it and allows the shop to
    /// open again.
    /// </summary>
    public void ShopOff()
    {
        spiS.enabled = false;
        StartCoroutine(SOff());
    }

    IEnumerator SOff()
    {
        yield return new WaitForSeconds(10.0f);
        spiS.enabled = true;
        inShop = false;

    }

    public bool Attack()
    {
        return attackOK;
    }

    public void DefenseReset()
    {
        defenseCount = 0;
    }

    public int DefenseCount()
    {
        return defenseCount;
    }

    public bool InLockOn()
    {
        return lockOn;
    }
}
