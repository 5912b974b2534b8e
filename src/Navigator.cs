/*
 * Keeps this object turned toward the Player-tagged object found at start, around its vertical
 * axis only, and hands out its icon material through IconMat.
 */
using UnityEngine;

public class Navigator : MonoBehaviour
{
	// ナビゲーションアイコンの素
	public Material iconMat;

	// Angelを見つける
	GameObject playerAngel;

    void Start()
    {
        // Angelを見つける
        playerAngel = GameObject.FindGameObjectWithTag("Player");
    }

    void Update()
    {
		// Angelらの位置に合わせる
        Vector3 lookTarget = new Vector3(
            playerAngel.transform.position.x,
            transform.position.y,
            playerAngel.transform.position.z);

        // Using its own y as the target height keeps the rotation level however high the player
        // is.
        transform.LookAt(lookTarget);
    }

	// ナビゲーションアイコンを取得
	public Material IconMat()
	{
		return iconMat;
	}

}
