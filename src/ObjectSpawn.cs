/*
 * Scatters scenery over a square from -2300 to 2299 on x and z at height 130. Start places 100
 * copies each of the first two prefabs with no rotation. Update adds one random prefab with a
 * random yaw per frame whenever fewer than 30 remain as children.
 */
using UnityEngine;

public class ObjectSpawn : MonoBehaviour
{
    // 置物を入れる
    public GameObject[] building;

    // オブジェクトの生成数カ
	int objCount;

    void Start()
    {
        // 0～1 morigamiとvillige : 列で保存される
        for(int j = 0; j < 2; j++)
        {
            // nで列に対する数
            for (int i = 0; i < 100; i++)
            {
                // ある数字よりなか
                int x = Random.Range(-2300, 2300);
                int z = Random.Range(-2300, 2300);

                // オブジェクトのスポーン
                GameObject objectInst = Instantiate(building[j],
                   new Vector3(x, 130, z), Quaternion.Euler(0, 0, 0));

                // オブジェクトの親にスポナーを設定
                objectInst.transform.parent = gameObject.transform;
            }
        }
    }

    void Update()
    {
        // スポナーの子供をカウント
        objCount = transform.childCount;

        // 30以下になったら
        if (objCount < 30)
        {
            // 生成メソッド
            Create();
        }
    }

    // Update内の生成メソッド
    void Create()
    {
        // 生成するオブジェクトのランダムの決定
        int i = Random.Range(0, building.Length);

        // Spawn位置決める
        int x = Random.Range(-2300, 2300);
        int z = Random.Range(-2300, 2300);

        // Because Start creates 200 children, this refill begins only after at least 171 of them
        // are gone; building needs at least two entries for Start.
        GameObject objectInst = Instantiate(building[i], new Vector3(x, 130, z),
            Quaternion.Euler(0, Random.Range(0,360), 0));

        // 親に子を乗せる
        objectInst.transform.parent = transform;
    }
}
