/*
 * Scatters random wall prefabs over objects tagged SpawnP as children of this object. Every half
 * second it then activates only the children within activationDistance of the player. Start places
 * the walls, caches the player and all descendant transforms, and starts the distance loop. Update
 * refreshes the player reference once GameManager reports that the game has started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallObjectSpawn : MonoBehaviour {
    public GameObject[] wallPrefab;
    public int wallCount = 140;
    public string targetTag = "SpawnP";

    public string wallTag = "Ruin";

    public float activationDistance = 100f;
        
    Vector3 dia;
    float diz;
    float dis;

    bool[] placeOn;

    GameObject[] spawnPoints;
    Transform player;
    Transform[] ruinObjects; // 배치된 성 조각들

    GameObject gameManager;
    GameManager manager;
    bool gameStart;
    void Start() {
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager> ();

        for (int i = 0; i < 400; i++)
        {
            spawnPoints = GameObject.FindGameObjectsWithTag("SpawnP");
            placeOn = new bool[spawnPoints.Length];
            SpawnWalls();
        }
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // The list includes inactive descendants, so pieces hidden by the loop can be switched
        // back on; it is not rebuilt after Start.
        ruinObjects = GetComponentsInChildren<Transform>(true);

        // 빠른 최적화
        StartCoroutine(CheckDistanceRoutine());
    }

    // Update is called once per frame
    void Update() {
        gameStart = manager.GameStart();
        if (gameStart == false)
        return;

        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void SpawnWalls() {
        int randomSpot = Random.Range (0, spawnPoints.Length);
        int randomPrefab = Random.Range (0, wallPrefab.Length);

        // If the spot is taken, the method calls itself to draw another random spot.
        if (placeOn[randomSpot] == false) {
            // Each wall sits 2 units below its spot, with a random whole-degree yaw from 0 to 359
            // and tilts from -3 to 2.
            GameObject wall = Instantiate (wallPrefab [randomPrefab], spawnPoints [randomSpot].transform.position + new Vector3 (0, -2, 0), Quaternion.Euler(Random.Range(-3, 3), Random.Range(0, 360), Random.Range(-3, 3)));
            wall.transform.parent = transform;
            placeOn [randomSpot] = true;
        } else {
            SpawnWalls ();
        }
    }
    IEnumerator CheckDistanceRoutine()
    {
        while (true)
        {
            foreach (var obj in ruinObjects)
            {
                if (obj != this.transform)
                {
                    if (player != null)
                    {
                        dia = player.position - obj.position;

                    }
                    diz = Vector3.SqrMagnitude(dia);

                    // Example: a squared distance of 10000 gives 100, which is not below the
                    // default 100, so that piece is hidden.
                    bool isClose = Mathf.Sqrt(diz) < activationDistance;
                    obj.gameObject.SetActive(isClose);
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
    
}
