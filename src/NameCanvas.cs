/*
 * Turns this object about its vertical axis each frame to face the Player-tagged object.
 */
using UnityEngine;

public class NameCanvas : MonoBehaviour
{
    // プレイヤーの情報を保持する
	GameObject player;
	
    void Start()
    {
    }
    /// <summary>
    /// The player is searched for every frame and nothing happens while none exists; keeping its
    /// own y stops any tilt.
    /// </summary>
    void Update()
    {
		// プレイヤーを探す
		player = GameObject.FindGameObjectWithTag("Player");

        // プレイヤーが存在
		if (player != null)
		{
            // プレイヤーの位置に設定
		    Vector3 lookTarget = player.transform.position;
		    
            // プレイヤーのY座標を指定
            lookTarget.y = transform.position.y;
		    
            // LookAtで強制Y位置指定
		    transform.LookAt(lookTarget);
		}
    }
}
