/*
 * Keeps five copies of enemyAngel at random Dummy2-tagged points. Start places five, and Update
 * adds one per frame whenever fewer than five children remain. The Dummy2 list is fetched again
 * for each new spawn, so points that appear later can be used.
 */
using UnityEngine;

public class EnemySpawn3 : MonoBehaviour
{
    public GameObject enemyAngel;
    int childCount;

    void Start()
    {
        GameObject[] dummy = GameObject.FindGameObjectsWithTag("Dummy2");
        for (int i = 0; i < 5; i++)
        {
            // Each pick is independent, so two copies can land on the same point.
            int dumNum = Random.Range(0, dummy.Length);

            GameObject angelSpawn = Instantiate(enemyAngel,
             dummy[dumNum].transform.position, transform.rotation);
            angelSpawn.transform.parent = this.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        childCount = transform.childCount;

        if (childCount < 5)
        {
            CreateEnemy();
        }
    }

    public int AngelNumber()
    {
        return childCount;
    }

    void CreateEnemy()
    {
        // At least one Dummy2 object is needed. With none, the index is 0 and the array access
        // throws.
        GameObject[] dummy = GameObject.FindGameObjectsWithTag("Dummy2");
        int dumNum = Random.Range(0, dummy.Length);

        GameObject angelSpawn = Instantiate(enemyAngel,
         dummy[dumNum].transform.position, transform.rotation);
        angelSpawn.transform.parent = this.transform;
    }
}
