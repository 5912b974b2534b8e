/*
 * Switches an enemy between a flying mode and a ground mode. While the player reports being
 * landed, the CharacterController is enabled and gravity pulls the enemy down. A short downward
 * raycast that hits Ground or Mountain sets groundOn, which swaps EnemyA for EnemyA2, enables the
 * NavMeshAgent, uses anim1 and closes the wings. When the player takes off, groundOn is cleared
 * and the flying setup comes back. A flying enemy more than 250 units from the player is moved
 * next to it.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyMaster : MonoBehaviour
{
    private float gravity = 150f;
    bool landOK;
    Animator animNow;
    Vector3 ido;

    CharacterController chara;

    GameObject wings;
    Animator wingsAnim;

    PlayerController playerC;
    bool groundOn;

    EnemyA enemyA;
    EnemyA2 enemyA2;
    NavMeshAgent nav;

    public RuntimeAnimatorController anim1;
    public RuntimeAnimatorController anim2;

    GameObject player;

    void Start()
    {
        // The NavMeshAgent and CharacterController start disabled, so the enemy begins in flight.
        // Update turns the controller on only while the player is landed.
        nav = GetComponent<NavMeshAgent>();
        nav.enabled = false;
        enemyA = GetComponent<EnemyA>();
        enemyA2 = GetComponent<EnemyA2>();
        chara = GetComponent<CharacterController>();
        chara.enabled = false;
        // transform.Find needs this exact bone path. If that child is missing, Find returns null
        // and reading .gameObject throws.
        wings = transform.Find("root/pelvis/spine_01/WingA").gameObject;
        wingsAnim = wings.GetComponent<Animator>();
        animNow = GetComponent<Animator>();

        enemyA.enabled = true;
        enemyA2.enabled = false;
    }

    void Update()
    {
        if (chara.enabled == true)
        {
            // The fall starts from rest each frame, so it moves at gravity units per second.
            ido = Vector3.zero;
            ido.y -= gravity;
            chara.Move(ido * Time.deltaTime);
        }

        // The player is looked up by tag every frame. If no player is found, playerC keeps the
        // last value it had.
        player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
            playerC = player.GetComponent<PlayerController>();

        landOK = playerC.Land();

        if (landOK == true)
        {
            chara.enabled = true;
        }
        else
        { groundOn = false;
            chara.enabled = false;  }

        RaycastHit hit;
        // The ray points down in local space and is 6 units long. The tag check also requires
        // chara to be enabled, so ground contact only counts while the player is landed.
        if (Physics.Raycast (this.transform .position, transform.TransformDirection(-Vector3.up), out hit, 6))
        {
            if ((hit.collider.gameObject.tag == "Ground" && chara.enabled == true) || (hit.collider.gameObject.tag == "Mountain" && chara.enabled == true))
            {
                groundOn = true;
            }
        }

        if(groundOn == true)
        {
            enemyA.enabled = false;
            enemyA2.enabled = true;
            nav.enabled = true;
            animNow.runtimeAnimatorController = anim1;
            wingsAnim.SetBool("Close", true);
        }

        if (groundOn == false)
        {
            enemyA.enabled = true;
            enemyA2.enabled=  false;
            nav.enabled = false;
            animNow.runtimeAnimatorController = anim2;
            wingsAnim.SetBool("Close", false);
        }

        if (groundOn == false && player != null)
        {
            float sa = Vector3.Distance(player.transform.position, this.transform.position);
            if (sa > 250f)
            {
                // The offsets use the enemy's own facing: the enemy is placed 5 units back along
                // its forward and 6 units to its right, measured from the player's position.
                this.transform.position = player.transform.position - this.transform.forward * 5f + this.transform.right * 6f;
            }
        }
    }
}
