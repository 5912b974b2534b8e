/*
 * Each frame, shows or hides every direct child by its distance from the Player-tagged object.
 * Children tagged Mountain stay active within 4000 units and all others within 3000. When no
 * Player object is found, nothing is toggled.
 */
using UnityEngine;
using Aura2API;

public class TerainErase : MonoBehaviour
{
    GameObject player;
    PlayerController playerC;
    bool landing;
    TerrainCollider terraC;

    GameObject gameManager;
    GameManager manager;

    bool gameStart;

    void Start()
    {
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();

    }

    void Update()
    {
        gameStart = manager.GameStart();
      
        player =GameObject.FindGameObjectWithTag("Player");
        if(player !=null) playerC = player.GetComponent<PlayerController>();
        
        // Iterating the transform visits direct children, inactive ones included, so hidden
        // children can be shown again.
        foreach (Transform child in gameObject.transform)
        {
            if(player !=null)
            {
                float dis = Vector3.Distance(player.transform.position,child.transform.position);
                if(child.gameObject.tag=="Mountain")
                {
                    // A child 3500 away is kept if tagged Mountain and hidden otherwise.
                    if(dis>4000)
                    {
                        child.gameObject.SetActive(false);
                    }
                    else
                    {
                        child.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if(dis>3000)
                    {
                        child.gameObject.SetActive(false);
                    }
                    else if(dis<=3000)
                    {
                        child.gameObject.SetActive(true);
                    }
                }
            }
        }

    }
}
