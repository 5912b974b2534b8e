/*
 * Moves its object forward along its own facing at moveSpeed units per second; Start and the
 * trigger handler do nothing.
 */
using UnityEngine;

public class MissileMove : MonoBehaviour
{
    public float moveSpeed;

    void Start()
    {

    }
    void Update()
    {
        // Missileが前進する
        transform.position += transform.forward * moveSpeed * Time.deltaTime;
    }
    void OnTriggerEnter(Collider other)
    {
    }
}
