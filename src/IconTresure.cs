/*
 * Treasure box that opens once when the player touches it. It plays a sound, runs the Open
 * animation, then shows a random icon above the box, reports that icon's index to GameManager and
 * destroys itself. Timed Invoke calls link these steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconTresure : MonoBehaviour
{
    GameObject[] sword = new GameObject[21];
    public AudioClip boxOpenSound;
    private GameObject gameManager;
    private GameManager manager;

    private Animator anim;
    GameObject item;
    bool openOnce;
    int rnb;
    int playerLevel;
    float swordMag;
    int swordLimit;

    Image iconImage;
    int iconNumber;
    public Sprite[] iconImages;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();

        iconImage = transform.Find("Canvas/Image").gameObject.GetComponent<Image>();
        iconImage.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    } 

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (openOnce == false)
            {
                // Latched at once so that further trigger contacts during the delays can't restart
                // the sequence.
                openOnce = true;

                AudioSource.PlayClipAtPoint(boxOpenSound, transform.position, 1.0f);
                anim.SetBool("Open", true);
                // The 1.3 second delay lets the opening animation play before the icon appears.
                Invoke("Select", 1.3f);
            }           
        }
    }

    void Select()
    {
        if (Random.Range(0, 0) == 0)
        {
            // The integer overload excludes the upper bound, giving 0 to 59, so iconImages needs
            // at least 60 sprites.
            rnb = Random.Range(0, 60);
            iconImage.sprite = iconImages[rnb];
            iconImage.gameObject.SetActive(true);
            Invoke("ItemDelay", 2.0f);
        }
    }

    void ItemDelay()
    {
        iconImage.gameObject.SetActive(false);

        manager.GetIcon(rnb);

        // The box stays for two more seconds after the reward is reported.
        Destroy(gameObject, 2);
    }



}
