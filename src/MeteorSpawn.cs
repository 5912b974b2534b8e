/*
 * Spawns meteors above the player, one per frame, while the GameManager reports the game started
 * and fewer than 20 meteors exist as children of this spawner.
 */
using UnityEngine;

public class MeteorSpawn : MonoBehaviour
{
    // 隕石が入る箱
    public GameObject[] meteor;
    
    //プレイヤーの位置
    public GameObject player;
    
    // 隕石の数を調べる
    int childCount;
    

    //GameManagerのスクリプト
    GameObject gameManager;
    GameManager manager;
    
    // プレイヤー行動可能の判断
    bool world;

    void Start()
    {
        // GameManagerを探す
        gameManager = GameObject.Find("GameManager");
       
        // GameManager内のGameManagerスクリプトを読み込む
		manager = gameManager.GetComponent<GameManager>();
    }
   
    void Update()
    {
        // Refreshed every frame, so spawning pauses and resumes with the GameManager's state.
        world = manager.GameStart();

        // 隕石の個数
        childCount = transform.childCount;

       // 20個以下・ゲーム中の場合個生する
        if (childCount < 20 && world)
            Create();

    }

    // 隕石数えて20個以下でしか生成しない
    void Create()
    {
        // ランダムで変数を決める

        int x = Random.Range(0, 100);
        int z = Random.Range(0, 100);
        int height = Random.Range(600, 1000);
        // Offsets x and z are 0 to 99 and height is 600 to 999 above the player; kind indexes any
        // prefab in meteor.
        int kind = Random.Range(0, meteor.Length);

        // 隕石を生成
        GameObject meteorInst = Instantiate(meteor[kind],
            player.transform.position + new Vector3(x, height, z), transform.rotation);

        // 親に子を乗せる
        meteorInst.transform.parent = transform;
    }
}
