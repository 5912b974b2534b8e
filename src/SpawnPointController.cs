/*
 * Every interval seconds, reshuffles the SpawnP-tagged objects among the positions they held at
 * Start. The positions are captured once, so the set of places never changes, only which object
 * stands on which. Each tick re-finds the objects and assigns the shuffled list by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnPointController : MonoBehaviour
{
    public float interval = 5f;
    private List<Vector3> originalPositions = new List<Vector3>();

    void Start()
    {
        GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnP");
        foreach (GameObject spawnPoint in spawnPoints)
        {
            originalPositions.Add(spawnPoint.transform.position);
        }

        StartCoroutine(RandomizePositions());
    }

    IEnumerator RandomizePositions()
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);

            GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnP");
            Shuffle(originalPositions);

            for (int i = 0; i < spawnPoints.Length; i++)
            {
                spawnPoints[i].transform.position = originalPositions[i];
            }
        }
    }

    /// <summary>
    /// Fisher-Yates shuffle in place; the int Range excludes its maximum, so i + 1 lets an element
    /// keep its own slot.
    /// </summary>
    void Shuffle(List<Vector3> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int randomIndex = Random.Range(0, i + 1);
            Vector3 temp = list[i];
            list[i] = list[randomIndex];
            list[randomIndex] = temp;
        }
    }
}
