using UnityEngine;

/// <summary>
/// Handles player hits, with a 0.6-second window after each hit during which further hits are
/// ignored.
/// </summary>
public class PAction : MonoBehaviour
{
    // アニメーションの情報
    Animator anim;

    // 回避したかどうか
	bool dodgeOK;

    // Characterの当たり判定
    CapsuleCollider capA;

    // プレイヤーの情報を保持する変数
	Rigidbody rigid;
   
    // AudioSourceの情報を保持する
    AudioSource audioSource;
   	
	// Playerが上下に動く力
	public float upDownSpeed;
	
    //　ワープ時のサウンド
    public AudioClip warpSound;

    // 盾を展開させたサウンド 
    public AudioClip shieldSound;
    
    // 扉破壊の有無
	bool doorOnce;
	
    // オブジェクトに当たった時1度のみ
	bool changeOnce;
	
    // ゲームクリア時
	bool clearOK;
	
    // 扉
	GameObject doorObject;

    //　ダメージ受けた際に1度のみ
    bool damageOnce;

    // プレイヤーの位置を記憶する変数
    Vector3 pos;
    
    // プレイヤーのオブジェクトを保持する
    GameObject body;
    
    // 盾オブジェクト
    GameObject shield;
    
    // ゲーマネのPlayer破片タグの数
    int junkP;

    //GameManagerのスクリプト
    GameObject gameManager;
    /// <summary>
    /// Needs an object named GameManager with a GameManager component in the scene, or Start
    /// throws.
    /// </summary>
    GameManager manager;
    
    bool buttonOnce;

    // Start is called before the first frame update
    void Start()
    {
		// GameManagerを探す
		gameManager = GameObject.Find("GameManager");
		
        // GameManager内のGameManagerスクリプトを読み込む
		manager = gameManager.GetComponent<GameManager>();
       
        // プレイヤーの情報を受け取る
		rigid = GetComponent<Rigidbody>();
		
        // Animatorの情報を取得する
        anim = GetComponent<Animator>();
		
        // Characterの当たり判定をとる
        capA = GetComponent<CapsuleCollider>();
        
        // AudioSourceの情報を取得
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    // 盾を消してボタンを再び押せるようにする
    void ShieldDelay()
    {
        // Shield must have been assigned before this runs.
        shield.SetActive(false);
        buttonOnce = false;
    }
   
    // インスペクター上で当たり判定のオンオフ
    public void CapOff()
    {
        // CapOff and CapOn turn the capsule collider off and on, so no collisions register while
        // it is off.
        capA.enabled = false;
    }

    // インスペクター上で当たり判定のオンオフ
    public void CapOn()
    {
        capA.enabled = true;
    }

    // 0.5秒後に回避不能
    void DodgeDelay()
    {
        // Ends the dodge window by clearing dodgeOK.
        dodgeOK = false;
    }

    // プレイヤーが当たった時の衝撃
    void OnCollisionEnter(Collision collision)
    {
        // 敵に当たって1度のみの判定の時
        if (collision.gameObject.tag == "Enemy" && damageOnce == false)
        {
            // 1回目のみ
            damageOnce = true;
           
            // 0.6秒しないとスクリプト動かない
            Invoke("DamageDelay", 0.6f);
        }

        // 火の玉・スキルにあたったとき1度のみ
        if (collision.gameObject.tag == "Spit" && damageOnce == false || collision.gameObject.tag == "Fire" && damageOnce == false)
        {
            // 1回目のみ
            damageOnce = true;

            // 当たったもの消す
            Destroy(collision.gameObject);

            // 0.6秒しないとスクリプト動かない
            Invoke("DamageDelay", 0.6f);
        }
    }

    // ダメージ受けて1度のみ
    void DamageDelay()
    {
        // スクリプトが動く
        damageOnce = false;
    }
}
