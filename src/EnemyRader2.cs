/*
 * Acts as a trigger sensor on a child of a MagicGod enemy. Once the game has started, a Tree or
 * Ruin contact makes the parent run TreeEscape1 or TreeEscape2, chosen at random with even odds.
 */
using UnityEngine;

public class EnemyRader2 : MonoBehaviour
{
    GameObject rooter;
    MagicGod enemyA;

    GameObject gameManager;
    GameManager manager;
    bool gameStart;
    void Start()
    {
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        rooter = transform.parent.gameObject;
        enemyA = rooter.GetComponent<MagicGod>();
    }

    // Update is called once per frame
    void Update()
    {
        // The cached flag blocks every escape reaction until GameManager reports that the game has
        // started.
        gameStart = manager.GameStart();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (gameStart == true)
        {
            if (other.gameObject.tag == "Tree" || other.gameObject.tag == "Ruin")
            {
                // Range(0, 2) on integers yields 0 or 1, so exactly one of the two escapes runs.
                int rand = UnityEngine.Random.Range(0, 2);
                if (rand == 0)
                {
                    enemyA.TreeEscape1();
                }
                if (rand == 1)
                {
                    enemyA.TreeEscape2();
                }
            }
        }
    }
}
