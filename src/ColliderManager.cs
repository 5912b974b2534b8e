/*
 * Every frame, enables Tree-tagged colliders within distanceThreshold of the player and disables
 * those farther away, leaving other colliders alone. The list is captured once at Start, so
 * colliders created later are not managed.
 */
using UnityEngine;

public class ColliderManager : MonoBehaviour
{
    GameObject player;

    public float distanceThreshold = 10f;

    Vector3 dia;
    float diz;
    float distance;

    private Collider[] allColliders;

    void Start()
    {
        // シーン内のすべてのコライダーを取得
        allColliders = FindObjectsOfType<Collider>();
    }

    void Update()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        // すべてのコライダーに対して操作を行う
        foreach (Collider collider in allColliders)
        {
            // Colliders destroyed since Start compare equal to null and are skipped.
            if (collider != null)
            {
                if (player != null)
                {
                    dia = player.transform.position - collider.transform.position;
                    diz = Vector3.SqrMagnitude(dia);
                    distance = Mathf.Sqrt(diz);
                }
                //コライダーのタグが"Tree"かつ距離が遠い時
                if ((collider.gameObject.tag == "Tree") && (distance > distanceThreshold))
                {
                    // コライダーを無効化
                    collider.enabled = false;
                }
                else if((collider.gameObject.tag == "Tree") && (distance <= distanceThreshold))
                {
                    // コライダーを有効化
                    collider.enabled = true;
                }
            }
        }
    }
}
