/*
 * Acts as a trigger sensor on a child of an EnemyA1 enemy. After GameManager reports that the game
 * has started, touching a collider tagged Tree or Ruin calls one of the parent's two TreeEscape
 * methods, each with equal odds.
 */
using UnityEngine;

public class EnemyRader : MonoBehaviour
{
    GameObject rooter;
    EnemyA1 enemyA;

    GameObject gameManager;
    GameManager manager;
    bool gameStart;
    void Start()
    {
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        rooter = transform.parent.gameObject;
        enemyA = rooter.GetComponent<EnemyA1>();
    }

    // Update is called once per frame
    void Update()
    {
        // The start flag is polled every frame so the trigger handler reads the latest value.
        gameStart = manager.GameStart();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(gameStart == true)
        {
            if (other.gameObject.tag == "Tree" || other.gameObject.tag == "Ruin")
            {
                // The integer Range excludes its upper bound, so rand is either 0 or 1.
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
