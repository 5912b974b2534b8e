/*
 * Keeps ten enemyAngel children over a square spanning -2400..2399 on x and z. Start places them
 * at height 200. Refills, one per frame while fewer than ten remain, appear higher, at a height
 * between 450 and 489.
 */
using UnityEngine;

public class EnemySpawn4 : MonoBehaviour
{
    public GameObject enemyAngel;
    int childCount;

    void Start()
    {
        for (int i = 0; i < 10; i++)
        {
            int ido = Random.Range(-2400, 2400);
            int ido2 = Random.Range(-2400, 2400);
            GameObject angelSpawn = Instantiate(enemyAngel,
             new Vector3(ido, 200, ido2), transform.rotation);
            angelSpawn.transform.parent = this.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        childCount = transform.childCount;
        if (childCount < 10)
        {
            CreateAngel();
        }
    }

    /// <summary>
    /// Returns the count cached in the last Update, so it can lag one frame behind.
    /// </summary>
    public int AngelNumber()
    {
        return childCount;
    }

    void CreateAngel()
    {
        int ido = Random.Range(-2400, 2400);
        int ido2 = Random.Range(-2400, 2400);
        int ido3 = Random.Range(450, 490);

        GameObject angelSpawn = Instantiate(enemyAngel,
         new Vector3(ido, ido3, ido2), transform.rotation);
        angelSpawn.transform.parent = this.transform;
    }
}
