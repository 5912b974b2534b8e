/*
 * Spawns the level's bosses once in Awake: three prefabs from boss go in a shuffled order to the
 * A, B and C points, and bossElephant goes to the castle point, all parented under this object.
 * Update then finds the player each frame and measures the distance to each child in turn, so dis
 * ends up holding the last child's distance.
 */
using UnityEngine;
public class BossSpawn : MonoBehaviour
{
    System.Collections.Generic.List<int> bossNumber = new System.Collections.Generic.List<int>();

    public GameObject[] boss;
    public GameObject bossElephant;
    public GameObject bossAPoint;
    public GameObject bossBPoint;
    public GameObject bossCPoint;
    public GameObject bossCastlePoint;
    GameObject player;
    float dis;
    GameObject gameManager;
    GameManager manager;
    PlayerController playerC;

    bool landing = false;

    bool bgmOnce = true;

    void Awake()
    {
        for(int i=0;i<3;i++)
        {
            bossNumber.Add(i);
        }

        // Fisher–Yates shuffle: as i falls from 2 to 1, each slot swaps with a random slot at or
        // below it. For example, j=0 then j=1 turns 0, 1, 2 into 2, 1, 0.
        for (int i = bossNumber.Count - 1; i > 0; i--)
        {
            // ランダムなインデックスを生成
            int j = Random.Range(0, i + 1);

            // 要素を交換
            int temp = bossNumber[i];
            bossNumber[i] = bossNumber[j];
            bossNumber[j] = temp;
        }

        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        //ボス召喚
        GameObject randomBossA = Instantiate(boss[bossNumber[0]], bossAPoint.transform.position + new Vector3(0f, 0.5f, 0f), transform.rotation);
        randomBossA.transform.parent = this.transform;
        GameObject randomBossB = Instantiate(boss[bossNumber[1]], bossBPoint.transform.position + new Vector3(0f, 0.5f, 0f), transform.rotation);
        randomBossB.transform.parent = this.transform;
        GameObject randomBossC = Instantiate(boss[bossNumber[2]], bossCPoint.transform.position + new Vector3(0f, 0.5f, 0f), transform.rotation);
        randomBossC.transform.parent = this.transform;
        //最終ボス召喚
        GameObject bossEle = Instantiate(bossElephant, new Vector3(bossCastlePoint.transform.position.x, 185.0816f, bossCastlePoint.transform.position.z), bossCastlePoint.transform.rotation);
        bossEle.transform.parent = this.transform;
    }

    void Update()
    {
        player = GameObject.FindGameObjectWithTag("Player");

        if(player!=null)
        {
            playerC = player.GetComponent<PlayerController>();

            foreach (Transform childTransform in gameObject.transform)
            {
                if(player != null)
                {
                    dis = Vector3.Distance(player.transform.position, childTransform.transform.position);
                }
            }
        }
    }
}
