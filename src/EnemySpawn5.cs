/*
 * Keeps golemEnemy children at 50. Start places them at random SpawnP points only when the
 * assigned prefab is named Snake. For other prefabs, Update creates one per frame until 50 exist,
 * which takes 50 frames.
 */
using UnityEngine;

public class EnemySpawn5 : MonoBehaviour
{
    public GameObject golemEnemy;
    int childCount;
    // Start is called before the first frame update
    void Start()
    {
        if (golemEnemy.name == "Snake")
        {
            for (int i = 0; i < 50; i++)
            {
                GameObject[] dummy = GameObject.FindGameObjectsWithTag("SpawnP");
                int dumNum = Random.Range(0, dummy.Length);

                GameObject angelSpawn = Instantiate(golemEnemy,
                 dummy[dumNum].transform.position, transform.rotation);
                angelSpawn.transform.parent = this.transform;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        childCount = transform.childCount;

        if (childCount < 50)
        {
            CreateAngel();
        }
    }
    public int AngelNumber()
    {
        return childCount;
    }

    /// <summary>
    /// Refills go to a random x and z in -2400..2399 at height 230, even for Snake, rather than to
    /// SpawnP points.
    /// </summary>
    void CreateAngel()
    {
        int ido = Random.Range(-2400, 2400);
        int ido2 = Random.Range(-2400, 2400);

        GameObject angelSpawn = Instantiate(golemEnemy,
         new Vector3(ido, 230, ido2), transform.rotation);
        angelSpawn.transform.parent = this.transform;
    }
}
