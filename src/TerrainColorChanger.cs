/*
 * Shows restoration progress on the terrain. The material's _Color blends from white toward
 * targetColor, dead trees tagged ETree are swapped for random normal tree prefabs under terrainA,
 * and Rune-tagged objects are destroyed, each in proportion to a progress value. SetProgress takes
 * a percentage, while the two replacement methods take a fraction.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainColorChanger : MonoBehaviour
{
    public Material terrainMaterial; // マテリアルの参照
    public Color targetColor = Color.green; // 変更後の目標の色
    public float changeSpeed = 0.1f; // 色の変更速度
    private Color initialColor; // マテリアルの初期色を保存
    private Color defaultColor = Color.white; // 初期状態の白色
    private float currentProgress;
    private List<GameObject> deadTrees; // 枯れた木のリスト
    private List<GameObject> runes; // ルーンのリスト
    public GameObject[] normalTreePrefab;
    public GameObject terrainA;
    void Start()
    {
        if (terrainMaterial != null)
        {
            // Start resets the material to white so the blend begins from a known colour.
            terrainMaterial.SetColor("_Color", defaultColor);
            initialColor = defaultColor; // 初期色を保存
        }
        deadTrees = new List<GameObject>(GameObject.FindGameObjectsWithTag("ETree"));
        runes = new List<GameObject>(GameObject.FindGameObjectsWithTag("Rune"));
    }

    void Update()
    {
        if (terrainMaterial != null)
        {
            terrainMaterial.SetColor("_Color", Color.Lerp(initialColor, targetColor, currentProgress));
            Debug.Log("Update() applying color: " + Color.Lerp(initialColor, targetColor, currentProgress));
        }
    }
    public void SetProgress(float progress)
    {
        // Progress is a percentage, so 50 becomes 0.5, and values below 0 or above 100 clamp to
        // the ends.
        currentProgress = Mathf.Clamp01(progress / 100.0f);
        Debug.Log("SetProgress() called with value: " + progress + ", normalized: " + currentProgress);
        if (terrainMaterial != null)
        {
            terrainMaterial.SetColor("_Color", Color.Lerp(initialColor, targetColor, currentProgress));
        }
    }

    public void UpdateTreeReplacements(float progress)
    {
        // The list is rebuilt from the scene on each call, so progress applies to the trees tagged
        // now. For example, 0.5 with 10 trees replaces the first 5, and FloorToInt rounds down, so
        // 0.5 of 7 gives 3.
        deadTrees = new List<GameObject>(GameObject.FindGameObjectsWithTag("ETree"));
        int treesToReplace = Mathf.FloorToInt(progress * deadTrees.Count);

        for (int i = 0; i < treesToReplace; i++)
        {
            if (deadTrees[i] != null)
            {
                Vector3 position = deadTrees[i].transform.position;
                Quaternion rotation = deadTrees[i].transform.rotation;

                Destroy(deadTrees[i]);

                int randomNumber = Random.Range(0, normalTreePrefab.Length);
                GameObject treeN = Instantiate(normalTreePrefab[randomNumber],position,rotation);
                treeN.transform.parent = terrainA.transform;
                deadTrees[i] = null;
            }
        }

        deadTrees.RemoveAll(tree => tree == null);
    }

    public void UpdateRuneRemovals(float progress)
    {
        runes = new List<GameObject>(GameObject.FindGameObjectsWithTag("Rune"));
        // The same rule as for trees applies here: 0.25 of 8 runes destroys 2.
        int runesToRemove = Mathf.FloorToInt(progress * runes.Count);

        for (int i = 0; i < runesToRemove; i++)
        {
            if (runes[i] != null)
            {
                Destroy(runes[i]);
                runes[i] = null;
            }
        }

        runes.RemoveAll(rune => rune == null);

    }
}
