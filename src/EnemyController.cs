/*
 * Switches spawner objects each frame according to whether the player has landed. While the player
 * is in the air, only enemySpawn1 is active. On landing, enemySpawn1 is turned off and spawners 2
 * and 3 are turned on, along with further spawners that depend on GameManager.m_level.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{

    public GameObject player;
    public GameObject enemySpawn1;
    public GameObject enemySpawn2;
    public GameObject enemySpawn3;
    public GameObject enemySpawn4;
    public GameObject enemySpawn5;
    public GameObject enemySpawn7;
    public GameObject enemySpawn8;

    PlayerController playerC;
    bool landing;

    void Start()
    {
        playerC = player.GetComponent<PlayerController>();
    }

    void Update()
    {
        landing = playerC.Land();

        if (landing == true)
        {
            enemySpawn1.SetActive(false);
            enemySpawn2.SetActive(true);
            enemySpawn3.SetActive(true);
            // The level thresholds are 1 for spawn8, 3 for spawn5, 5 for spawn7 and 7 for spawn4.
            // At level 4, for example, spawn8 and spawn5 are switched on, but spawn7 and spawn4
            // are not.
            if (GameManager.m_level >= 1)
            {
                enemySpawn8.SetActive(true);
            }
            if (GameManager.m_level >= 7)
            {
                enemySpawn4.SetActive(true);
            }
            if (GameManager.m_level >= 3)
            {
                enemySpawn5.SetActive(true);
            }
            if (GameManager.m_level >= 5)
            {
                enemySpawn7.SetActive(true);
            }
        }
        else
        {
            // Leaving the ground turns every ground spawner off, so each new landing switches them
            // on again from the level thresholds.
            enemySpawn1.SetActive(true);
            enemySpawn2.SetActive(false);
            enemySpawn3.SetActive(false);
            enemySpawn4.SetActive(false);
            enemySpawn5.SetActive(false);
            enemySpawn7.SetActive(false);
            enemySpawn8.SetActive(false);
        }
    }
}
