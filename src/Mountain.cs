/*
 * Turns its object once at start to a random yaw of 0 to 359 degrees; Update does nothing.
 */
using UnityEngine;

public class Mountain : MonoBehaviour
{
    void Start()
    {
        //ランダムでかわさせるために
        // 変数を作ります
        int random = Random.Range(0, 360);

        // 建物が回る。
        transform.Rotate(0, random, 0);
    }

    void Update()
    {
    }

}
