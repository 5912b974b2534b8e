/*
 * Moves the object toward the player every frame, speeding up the longer it exists.
 */
using UnityEngine;

public class ItemGet : MonoBehaviour
{
    GameObject player;
    public float moveSpeed;

    public AudioClip getSound;

    private GameObject gameManager;
    private GameManager manager;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();

        player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        // The speed grows by one unit per second. Starting from 0, it reaches 2 after two seconds,
        // so the object closes on the player faster over time.
        moveSpeed = moveSpeed + Time.deltaTime;

        transform.position = Vector3.MoveTowards(transform.position, player.transform.position, moveSpeed * Time.deltaTime);

    }

    private void OnTriggerEnter(Collider other)
    {
        
    }
}
