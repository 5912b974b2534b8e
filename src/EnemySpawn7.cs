/*
 * Keeps 50 satyr children alive. Start puts all 50 on random SpawnP points. Replacements are made
 * in Update, one per frame while there are fewer than 50, and go to a random x and z in
 * -2400..2399 at height 230.
 */
using UnityEngine;

public class EnemySpawn7 : MonoBehaviour
{
    public GameObject satyr;
    int childCount;


    void Start()
    {
        
        for (int i = 0; i < 50; i++)
        {
            // The SpawnP search runs for each placement, and at least one tagged point must exist
            // for the index to be valid.
            GameObject[] dummy = GameObject.FindGameObjectsWithTag("SpawnP");
            int dumNum = Random.Range(0, dummy.Length);

            GameObject angelSpawn = Instantiate(satyr,
             dummy[dumNum].transform.position, transform.rotation);
            angelSpawn.transform.parent = this.transform;
        }
    }

    void Update()
    {
        childCount = transform.childCount;

        if (childCount < 50)
        {
            CreateAngel();
        }
    }

    void CreateAngel()
    {
        int ido = Random.Range(-2400, 2400);
        int ido2 = Random.Range(-2400, 2400);

        GameObject angelSpawn = Instantiate(satyr,
         new Vector3(ido, 230, ido2), transform.rotation);
        angelSpawn.transform.parent = this.transform;
    }
}
