/*
 * When an Enemy-tagged object named BossEnemy(Clone) enters this trigger, it is moved pushDistance
 * ahead of the player along the player's forward and raised by pushHeight. It is then turned to
 * face the player.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyPushBack : MonoBehaviour
{

    public float pushDistance = 2f;
    public float pushHeight = 1f;
    public Transform player;
    GameObject enemyObj;
    NavMeshAgent nav;
    CharacterController chara;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy") && other.gameObject.name=="BossEnemy(Clone)")
        {
            Debug.Log("FISHMAN");
            enemyObj = other.gameObject;
            nav = enemyObj.GetComponent<NavMeshAgent>();
            chara = enemyObj.GetComponent<CharacterController>();
            Vector3 direction = player.forward;
            // Both components are switched off while the transform is written directly and
            // switched back on afterwards.
            nav.enabled = false;
            chara.enabled = false;
            // With the default values, a player at (0,0,0) facing +Z puts the boss at (0,1,2).
            Vector3 newPosition = player.position + direction * pushDistance;

            newPosition.y = newPosition.y + pushHeight;

            other.transform.position = newPosition;
            other.transform.LookAt(player);
            nav.enabled = true;
            chara.enabled = true;
        }
    }
}
