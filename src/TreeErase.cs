/*
 * Every half second, activates each object under this one that lies within activationDistance of
 * the player and deactivates the rest. Update refreshes the player reference once the GameManager
 * reports the game started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreeErase : MonoBehaviour
{
    public float activationDistance = 100f; 
	private Transform player; 
	private Transform[] ruinObjects;
	GameObject gameManager;
    GameManager manager;

	bool gameStart;
 
	void Start()
	{
		gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();

		player = GameObject.FindGameObjectWithTag("Player").transform; 

        // Passing true includes inactive children, which lets hidden ones come back; the array
        // also holds this transform, which is skipped below.
        ruinObjects = GetComponentsInChildren<Transform>(true);
        StartCoroutine(CheckDistanceRoutine());
    }
    void Update()
    {
        gameStart = manager.GameStart();
		if(!gameStart) return;

		player = GameObject.FindGameObjectWithTag("Player").transform; 
    }
    IEnumerator CheckDistanceRoutine()
    {
        while (true)
        {
            foreach (Transform ruin in ruinObjects)
            {
                if (ruin != transform)
                {
				   Vector3 dia =player.position - ruin.position;
				   float diz =Vector3.SqrMagnitude(dia);
				   // The test is strictly less than, so with the default 100 a child exactly 100
				   // away is hidden.
				   bool isClose = Mathf.Sqrt(diz)<activationDistance;
                   ruin.gameObject.SetActive(isClose);
                }
            }
            yield return new WaitForSeconds(0.5f); // 0.5秒ごとに距離を更新
        }
    }
}
