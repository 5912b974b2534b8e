/*
 * Keeps 30 enemyAngel children on SpawnP points. Start places 30, and each frame with fewer than
 * 30 adds one at a freshly chosen SpawnP point.
 */
using UnityEngine;

public class EnemySpawn8 : MonoBehaviour
{
    public GameObject enemyAngel;
    int childCount;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < 30; i++)
        {
            GameObject[] dummy = GameObject.FindGameObjectsWithTag("SpawnP");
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

        if (childCount < 30)
        {
            CreateAngel();
        }
    }

    /// <summary>
    /// Returns the child count stored by the last Update, which can trail a kill or spawn by a
    /// frame.
    /// </summary>
    public int AngelNumber()
    {
        return childCount;
    }


    void CreateAngel()
    {
        // The tag search runs for each spawn, so newly tagged points are included. With no SpawnP
        // objects, the index access throws.
        GameObject[] dummy = GameObject.FindGameObjectsWithTag("SpawnP");
        int dumNum = Random.Range(0, dummy.Length);

        GameObject angelSpawn = Instantiate(enemyAngel,
         dummy[dumNum].transform.position, transform.rotation);
        angelSpawn.transform.parent = this.transform;
    }
}
