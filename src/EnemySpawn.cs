/*
 * Fills a wide area with flying enemies and keeps their number topped up. Start places 400
 * enemyAngel and 100 enemyAngel2 children at a random x and z in -2400..2399 and a height in
 * 200..399. At level 9 or more, it also places three archAngel. Each frame, while fewer than 400
 * children remain, CreateAngel adds more, and AngelNumber reports the child count from the last
 * Update.
 */
using UnityEngine;


public class EnemySpawn : MonoBehaviour
{
    public GameObject enemyAngel;
    public GameObject enemyAngel2;
    public GameObject archAngel;
    int childCount;

    GameObject gameManager;
    GameManager manager;
    void Start()
    {
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        // Start alone creates 500 children, which is above the 400 refill threshold, so refilling
        // begins only after the count drops below 400.
        for (int i = 0; i < 400; i++)
        {
            int ido = Random.Range(-2400, 2400);
            int ido2 = Random.Range(-2400, 2400);
            int ido3 = Random.Range(200, 400);
            GameObject angelSpawn = Instantiate(enemyAngel,
             new Vector3(ido, ido3, ido2), transform.rotation);
            angelSpawn.transform.parent = this.transform;
        }

        for (int i = 0; i < 100; i++)
        {
            int ido = Random.Range(-2400, 2400);
            int ido2 = Random.Range(-2400, 2400);
            int ido3 = Random.Range(200, 400);
            GameObject angelSpawn2 = Instantiate(enemyAngel2,
             new Vector3(ido, ido3, ido2), transform.rotation);
            angelSpawn2.transform.parent = this.transform;
        }

        if(GameManager.m_level >= 9)
        {
            for (int i = 0; i < 3; i++)
            {
                int ido = Random.Range(-2400, 2400);
                int ido2 = Random.Range(-2400, 2400);
                int ido3 = Random.Range(200, 400);
                GameObject archSpawn = Instantiate(archAngel,
                 new Vector3(ido, ido3, ido2), transform.rotation);
                archSpawn.transform.parent = this.transform;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        childCount = transform.childCount;
        // At most one CreateAngel call runs per frame, so the population recovers gradually.
        if (childCount < 400)
        {
            CreateAngel();
        }
    }

    public int AngelNumber()
    {
        return childCount;
    }

    /// <summary>
    /// One call adds up to two enemies. remRand 0 adds an enemyAngel. remRand 1 adds an enemyAngel2
    /// and, from level 5, also an archAngel. remRand 2 adds nothing, so about a third of calls
    /// spawn nothing.
    /// </summary>
    void CreateAngel()
    {
        int remRand = Random.Range(0, 3);
        if(remRand == 0)
        {
            int ido = Random.Range(-2400, 2400);
            int ido2 = Random.Range(-2400, 2400);
            int ido3 = Random.Range(200, 400);
            GameObject angelSpawn = Instantiate(enemyAngel,
             new Vector3(ido, ido3, ido2), transform.rotation);
            angelSpawn.transform.parent = this.transform;
        }

        if (remRand == 1)
        {
            int ido = Random.Range(-2400, 2400);
            int ido2 = Random.Range(-2400, 2400);
            int ido3 = Random.Range(200, 400);
            GameObject angelSpawn2 = Instantiate(enemyAngel2,
             new Vector3(ido, ido3, ido2), transform.rotation);
            angelSpawn2.transform.parent = this.transform;
        }

        if (remRand==1 && GameManager.m_level>=5)
        {
            int ido = Random.Range(-2400, 2400);
            int ido2 = Random.Range(-2400, 2400);
            int ido3 = Random.Range(200, 400);
            GameObject archSpawn = Instantiate(archAngel,
             new Vector3(ido, ido3, ido2), transform.rotation);
            archSpawn.transform.parent = this.transform;
        }
    }
}
