/*
 * Acts as a trigger sensor on a child of a SatyrArcher enemy. After GameManager reports the start,
 * hitting a Tree or Ruin collider calls one of the archer's two TreeEscape methods, picked with
 * equal odds.
 */
using UnityEngine;

public class EnemyRader5 : MonoBehaviour
{
    GameObject rooter;
    SatyrArcher enemyA;

    GameObject gameManager;
    GameManager manager;
    bool gameStart;
    void Start()
    {
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        rooter = transform.parent.gameObject;
        enemyA = rooter.GetComponent<SatyrArcher>();
    }

    // Update is called once per frame
    void Update()
    {
        // Until this flag turns true, trigger contacts are ignored.
        gameStart = manager.GameStart();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (gameStart == true)
        {
            if (other.gameObject.tag == "Tree" || other.gameObject.tag == "Ruin")
            {
                // The integer Range excludes 2, so the draw is 0 or 1 and one escape always runs.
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
