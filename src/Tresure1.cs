/*
 * Runs a treasure chest that opens once when the player touches it after the game has started: it
 * turns to face them, plays a sound and the Open animation, then briefly shows a child item before
 * removing itself. Update copies the start flag from GameManager each frame, and the trigger
 * handlers read it. Touching the chest before the start destroys it. Overlapping chests tagged Box
 * are culled so that one is left.
 */
using UnityEngine;

public class Tresure1 : MonoBehaviour {
    GameObject[] sword = new GameObject[2];
    public AudioClip boxOpenSound;
    GameObject gameManager;
    GameManager manager;

    Animator anim;

    GameObject item;
    bool openOnce = false;
    private int rnb;
    private int playerLevel;
    private float swordMag;
    private int swordLimit;
    bool gameStart;

    void Start () {
        anim = GetComponent<Animator> ();

        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager> ();

        // The child objects are hidden at start, so an item appears only when Select shows it.
        for (int i = 1; i < sword.Length; i++) {
            sword[i] = transform.GetChild(i).gameObject;
            sword[i].SetActive(false);
        }
    }
	void Update () {
        gameStart = manager.GameStart();
        playerLevel = GameManager.m_level;
        swordLimit = 1;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" && !openOnce && gameStart)
        {
            openOnce = true;
            AudioSource.PlayClipAtPoint(boxOpenSound, transform.position);
            transform.LookAt(other.gameObject.transform.position);

            anim.SetTrigger("Open");
            // Select runs 1.3 s later, after the open animation has begun.
            Invoke("Select", 1.3f);
        }
        if (other.gameObject.tag == "Box" && other.gameObject.GetInstanceID() < gameObject.GetInstanceID())
        {
                Destroy(other.gameObject);
        }

        if (gameStart == false && other.gameObject.tag == "Player")
        {
            Destroy(gameObject);
        }
    }
    void Select()
    {
        if (Random.Range(0,0) == 0)
        {
            item = transform.GetChild(swordLimit).gameObject;
            item.SetActive(true);
            // The item is hidden after 2 s, and the chest is destroyed 2 s after that.
            Invoke("ItemDelay", 2);
        }
        
    }
    void ItemDelay()
    {
        item.SetActive(false);
        Destroy(gameObject, 2);
    }

    void OnTriggerStay(Collider other)
    {
        // Only the chest with the highest instance ID destroys the others, so stacked chests are
        // left as one.
        if (other.gameObject.tag == "Box" && other.gameObject.GetInstanceID() < gameObject.GetInstanceID())
        {
                Destroy(other.gameObject);
        }
    }
}
