/*
 * Finds the GameManager and its parent object at start, and checks each frame whether the game has
 * started. After the start, its trigger reacts to Tree or Ruin tags by drawing a random 0 or 1.
 */
using UnityEngine;

public class EnemyRader4 : MonoBehaviour
{
    GameObject rooter;

    GameObject gameManager;
    GameManager manager;
    bool gameStart;
    void Start()
    {
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        rooter = transform.parent.gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // The value is cached each frame so the trigger handler can read it.
        gameStart = manager.GameStart();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (gameStart == true)
        {
            if (other.gameObject.tag == "Tree" || other.gameObject.tag == "Ruin")
            {
                int rand = UnityEngine.Random.Range(0, 2);
            }
        }
    }
}
