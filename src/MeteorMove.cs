/*
 * Moves a meteor toward a randomly offset ground point near the player, then destroys it with a
 * sound and a short-lived effect. The end comes on its first collision or after 7 seconds,
 * whichever is first. Start picks the target and landing point, Update steps toward it each frame,
 * and both end paths run the same destroy steps.
 */
using UnityEngine;

public class MeteorMove : MonoBehaviour
{
    float moveSpeed;
    float speedA;

    // 攻撃対象の選択用変数
    Vector3 fallingPoint;

    // プレイヤーとMeteorの情報を保持する変数
	GameObject player;
     
    // エフェクト 
    public GameObject destroyEffect;

    // サウンド 
    public AudioClip destroySound;
    /// <summary>
    /// Landing point example: with the player at (0, 0, 0), this meteor facing +z and offset rolls
    /// of -80 and 79, fallingPoint is (-80, 0, 89); Update uses only its x and z.
    /// </summary>
    void Start()
    {
        // n秒後に消滅
        Invoke("DestroyM", 7f);
       
        // 攻撃対象をランダムで選択する
        int attackTarget = Random.Range(0, 0);


        // プレイヤーのみを攻撃する
        if (attackTarget == 0)
        {
            // Random.Range with int bounds (0, 0) returns 0, so this Player branch is the one
            // taken.
            player = GameObject.FindGameObjectWithTag("Player");
        }

        // 生存している他プレイヤーを攻撃する
        if (attackTarget == 1)
        {
            // 生存している他プレイヤーを全て取得
            var Friend = GameObject.FindGameObjectsWithTag("Friend");

            // 対象をランダムで選択
            int index = Random.Range(0, Friend.Length);

            if (Friend.Length > 0)
            {
                // 選ばれた対象を設定
                player = Friend[index];
            }
        }

        
        // Meteorの速度
        speedA = 1f;
        
        // ランダムでスピードを設定
        moveSpeed = Random.Range(90, 150);
       

        // Meteorの落下地点を指定
        fallingPoint = player.transform.position + transform.forward * 10
           + new Vector3(Random.Range(-80, 80), 0, Random.Range(-80, 80));
    }

    
    /// <summary>
    /// Speed is re-rolled every frame as a whole number from 90 to 149 units per second.
    /// MoveTowards never overshoots, so the meteor stops at the landing point at height -0.7 unless
    /// a collision or the 7-second timer ends it first.
    /// </summary>
    void Update()
    {
        
        // Meteorの速度
        moveSpeed = Random.Range(90, 150);

        // Meteorが向かう
        transform.position = Vector3.MoveTowards(
            transform.position,
            new Vector3(fallingPoint.x, -0.7f, fallingPoint.z),
            moveSpeed * Time.deltaTime);
    }

 // Meteorと何かが当たったとき
    void OnCollisionEnter(Collision collision)
    {
      // destroySoundを鳴らす
        AudioSource.PlayClipAtPoint(destroySound, transform.position);
       
       // destroyEffectを出す
		Destroy(Instantiate(destroyEffect, transform.position, transform.rotation) , 0.6f);
       
        // Meteor自身を消す
        Destroy(gameObject);
    }
  // 消滅
    void DestroyM()
    {
        // destroySoundを鳴らす
        AudioSource.PlayClipAtPoint(destroySound, transform.position);
       
        // destroyEffectを出す
		Destroy(Instantiate(destroyEffect, transform.position, transform.rotation) , 0.6f);
       
       // Meteor自身を消す
        Destroy(gameObject);
    }
}
