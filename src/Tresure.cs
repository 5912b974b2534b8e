/*
 * A treasure chest that opens once when the Player enters its trigger, playing a sound and the
 * Open animation. After 1.3 seconds it shows the sword child matching the player's level. Two
 * seconds later it hides it, passes that tier and a 1.0 to 1.5 multiplier to GameManager.GetSword,
 * and destroys the chest after a further two seconds.
 */
using UnityEngine;

public class Tresure : MonoBehaviour
{
    GameObject gameManager;
    GameManager manager;

    public AudioClip boxOpenSound;

    Animator anim;

    GameObject item;

    bool openOnce;

    int rnb;

    int playerLevel;
    float swordMag;
    int swordLimit;

    GameObject[] sword = new GameObject[21];

	void Start()
    {
        anim =GetComponent<Animator>();
         gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();

        // Hides children 1 to 20, so the chest needs at least 21 children; child 0 is left as is.
        for(int i=1;i<sword.Length;i++)
        { 
            sword[i] =transform.GetChild(i).gameObject;
           sword[i].SetActive(false);
        }
    }

    void Update()
    {
        playerLevel =GameManager.m_level;
        swordLimit =playerLevel+1;
        if(swordLimit>21)
        {
           swordLimit =21;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag =="Player"&&openOnce ==false)
        {
            openOnce =true;
		    AudioSource.PlayClipAtPoint(boxOpenSound, transform.position,1.0f);
            anim.SetBool("Open",true);
           
            Invoke("Select",1.3f);
        }
    }

    void Select()
    {
        if (Random.Range(0, 0) == 0)
        {
            // The int upper bound is exclusive, so this is always swordLimit-1. Level 3 gives tier
            // 3, and the cap of 21 limits tiers to 20.
            rnb = Random.Range(swordLimit-1,swordLimit);

            swordMag =Random.Range(1.0f,1.5f);
            // Child rnb is the display of sword rnb, the tier GetSword awards.
            item = transform.GetChild(rnb).gameObject;
            item.SetActive(true);
            Invoke("ItemDelay",2.0f);
        }
        
    }

    void ItemDelay()
    {
        item.SetActive(false);
        manager.GetSword(rnb,swordMag);
        Destroy(gameObject,2.0f);
    }
}
