/*
 * Keeps a population of enemyAngel prefabs alive at SpawnP-tagged points, and the behaviour
 * depends on the name of the GameObject this is attached to. Awake fills some named spawners to a
 * fixed size. Update compares the child count with a limit for that name and adds one object per
 * frame, through CreateAngel or, for TerminalSpawn, CreateAngel3. AngelNumber returns the count
 * cached by the last Update.
 */
using UnityEngine;

public class EnemySpawn2 : MonoBehaviour
{
    /// <summary>
    /// This is the prefab pool. A random entry is picked for each spawn, except for FlameSpawn and
    /// CreateAngel3, which always use index 0.
    /// </summary>
    public GameObject[] enemyAngel;
    int childCount;
    bool[] setOn;

    public GameObject terminalSpawn;

    void Awake()
    {
        // The initial fill sizes depend on the name: 40 for Draugr, KnightEnemy, KnightEnemy2 and
        // Troll; 20 for BossEnemy and BossEnemy2; 10 for BigBoss; 80 for FlameSpawn. Any other
        // name places nothing here.
        if (this.gameObject.name == "Draugr" || this.gameObject.name == "KnightEnemy" || this.gameObject.name == "KnightEnemy2" || this.gameObject.name == "Troll")
        {
            for (int i = 0; i < 40; i++)
            {
                // At least one SpawnP object must exist. With none, Range(0, 0) gives 0 and
                // indexing the empty array throws.
                GameObject[] dummy = GameObject.FindGameObjectsWithTag("SpawnP");
                int dumNum = Random.Range(0, dummy.Length);

                int rand = Random.Range(0, enemyAngel.Length);
                GameObject angelSpawn = Instantiate(enemyAngel[rand],
                 new Vector3(dummy[dumNum].transform.position.x, dummy[dumNum].transform.position.y,
                 dummy[dumNum].transform.position.z), transform.rotation);
                angelSpawn.transform.parent = this.transform;
            }
        }
        if (this.gameObject.name == "BossEnemy" || this.gameObject.name == "BossEnemy2")
        {
            for (int i = 0; i < 20; i++)
            {
                GameObject[] dummy = GameObject.FindGameObjectsWithTag("SpawnP");
                int dumNum = Random.Range(0, dummy.Length);

                int rand = Random.Range(0, enemyAngel.Length);
                GameObject angelSpawn = Instantiate(enemyAngel[rand],
                 new Vector3(dummy[dumNum].transform.position.x, dummy[dumNum].transform.position.y,
                 dummy[dumNum].transform.position.z), transform.rotation);
                angelSpawn.transform.parent = this.transform;
            }
        }
        if (this.gameObject.name == "BigBoss")
        {
            for (int i = 0; i < 10; i++)
            {
                GameObject[] dummy = GameObject.FindGameObjectsWithTag("SpawnP");
                int dumNum = Random.Range(0, dummy.Length);

                int rand = Random.Range(0, enemyAngel.Length);
                GameObject angelSpawn = Instantiate(enemyAngel[rand],
                 new Vector3(dummy[dumNum].transform.position.x, dummy[dumNum].transform.position.y,
                 dummy[dumNum].transform.position.z), transform.rotation);
                angelSpawn.transform.parent = this.transform;
            }
        }
        if (this.gameObject.name == "FlameSpawn")
        {
            for (int i = 0; i < 80; i++)
            {
                GameObject[] dummy = GameObject.FindGameObjectsWithTag("SpawnP");
                int dumNum = Random.Range(0, dummy.Length);

                // FlameSpawn always uses the first prefab, rotated -90 degrees about X. Update has
                // no refill case for this name, so its 80 objects are placed only once.
                GameObject angelSpawn = Instantiate(enemyAngel[0],
                 new Vector3(dummy[dumNum].transform.position.x, dummy[dumNum].transform.position.y,
                 dummy[dumNum].transform.position.z), Quaternion.Euler(-90, 0, 0));
                angelSpawn.transform.parent = this.transform;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Each branch tests a different name, so at most one branch runs and at most one object is
        // added per frame.
        childCount = transform.childCount;

        if (this.gameObject.name == "Draugr" || this.gameObject.name == "KnightEnemy" || this.gameObject.name == "KnightEnemy2" || this.gameObject.name == "Troll")
        {
            if (childCount < 40)
            {
                CreateAngel();
            }
        }
        if (this.gameObject.name == "BossEnemy" || this.gameObject.name == "BossEnemy2")
        {
            if (childCount < 20)
            {
                CreateAngel();
            }
        }

        if (this.gameObject.name == "BigBoss")
        {
            if (childCount < 10)
            {
                CreateAngel();
            }
        }

        // The refill limits for names that only spawn from Update are 100 for TerminalSpawn, 50
        // for CreatureSpawn and 1600 for AnimalSpawn.
        if (this.gameObject.name == "TerminalSpawn")
        {
            if (childCount < 100)
            {
                CreateAngel3();
            }
        }

        if (this.gameObject.name == "CreatureSpawn")
        {
            if (childCount < 50)
            {
                CreateAngel();
            }
        }

        if (this.gameObject.name == "AnimalSpawn")
        {
            if (childCount < 1600)
            {
                CreateAngel();
            }
        }

        if (this.gameObject.name == "TreasureSpawn")
        {
            // TreasureSpawn counts every Box-tagged object in the scene instead of its own
            // children, and refills while fewer than 600 exist.
            if (GameObject.FindGameObjectsWithTag("Box").Length < 600)
            {
                CreateAngel();
            }
        }
    }

    public int AngelNumber()
    {
        return childCount;
    }

    void CreateAngel()
    {
        GameObject[] dummy = GameObject.FindGameObjectsWithTag("SpawnP");
        int dumNum = Random.Range(0, dummy.Length);

        int rand = Random.Range(0, enemyAngel.Length);
        if(this.gameObject.name == "CreatureSpawn")
        {
            // CreatureSpawn objects are raised 0.5 units above the spawn point, so a point at y 10
            // produces one at y 10.5.
            GameObject angelSpawn = Instantiate(enemyAngel[rand],
             dummy[dumNum].transform.position + new Vector3(0f, 0.5f, 0f), transform.rotation);
            angelSpawn.transform.parent = this.transform;
        }
        else
        {
            GameObject angelSpawn = Instantiate(enemyAngel[rand],
             dummy[dumNum].transform.position, transform.rotation);
            angelSpawn.transform.parent = this.transform;
        }
        
    }

    void CreateAngel2()
    {
        GameObject[] dummy = GameObject.FindGameObjectsWithTag("SpawnP");
        int dumNum = Random.Range(0, dummy.Length);

        setOn = new bool[dummy.Length];
        if (!setOn[dumNum])
        {
            GameObject angelSpawn = Instantiate(enemyAngel[0],
             new Vector3(dummy[dumNum].transform.position.x, dummy[dumNum].transform.position.y,
             dummy[dumNum].transform.position.z), transform.rotation);
            angelSpawn.transform.parent = this.transform;
            setOn[dumNum] = true;
        }
    }

    
    void CreateAngel3()
    {
        GameObject[] dummy = GameObject.FindGameObjectsWithTag("SpawnP");
        int dumNum = Random.Range(0, dummy.Length);

        setOn = new bool[dummy.Length];
        int rand = Random.Range(0, enemyAngel.Length);

        if (!setOn[dumNum])
        {
            // This path always uses enemyAngel[0] with a random yaw from 0 to 359 degrees. The new
            // object is parented under terminalSpawn, not under this object.
            GameObject angelSpawn = Instantiate(enemyAngel[0],
             new Vector3(dummy[dumNum].transform.position.x, dummy[dumNum].transform.position.y,
             dummy[dumNum].transform.position.z), Quaternion.Euler(0,Random.Range(0,360),0));
            angelSpawn.transform.parent = terminalSpawn.transform;
            setOn[dumNum] = true;
        }
    }
}
