/*
 * Drives a roaming enemy. Far from the player it walks to a random Dummy-tagged object, near the
 * player it may switch into a chase, and within 50 units it now and then spits a projectile from
 * its FirePoint child. The chance rolls are made per frame, so their rates depend on frame rate.
 */
using UnityEngine;

public class Creature : MonoBehaviour
{
    GameObject player;
    float distance;
    Animator anim;
    bool moveOK;
    bool dummyMoveOK;
    GameObject aimTarget;
    GameObject firePoint;

    public float moveSpeed;
    public GameObject spit;
    public AudioClip spitSound;

    void Start()
    {
        firePoint = transform.Find("FirePoint").gameObject;
        anim = GetComponent<Animator>();
        player = GameObject.FindGameObjectWithTag("Player");
    }

    void Update()
    {
        if(player != null)
        {
            distance = Vector3.Distance(player.transform.position, this.transform.position);
        }

        // Within 100 units each frame has a 1 in 50 chance of starting the chase; moveOK is never
        // cleared, so the chase then lasts for this object's life.
        if(distance < 100.0f)
        {
            if(Random.Range(0,50)==0)
            {
                moveOK = true;
                anim.SetBool("Move", true);
            }
        }
        else
        {
            // A new waypoint is picked only after the previous one has been reached and cleared
            // below.
            if((dummyMoveOK == false)&&(aimTarget == null)&&(distance > 100.0f))
            {
                WayPoint();
            }
        }

        //移動
        if(moveOK && player != null)
        {
            //3回に1回追跡する
            if(Random.Range(0,3)==0)
            {
                transform.LookAt(player.transform.position);
                transform.position = Vector3.MoveTowards(this.transform.position, player.transform.position, moveSpeed * Time.deltaTime);
            }
        }

        //遠くにいるときは目的地のダミーオブジェクトまで移動
        if((dummyMoveOK == true)&&(moveOK == false))
        {
            transform.LookAt(aimTarget.transform.position);
            transform.position = Vector3.MoveTowards(this.transform.position, aimTarget.transform.position, moveSpeed * Time.deltaTime);
        }

        //ダミーオブジェクトに近づいたらダミーオブジェクトを消す
        if((aimTarget!=null)&&(Vector3.Distance(transform.position, aimTarget.transform.position)<1.0f))
        {
            dummyMoveOK = false;
            aimTarget = null;
        }

        if(distance < 50.0f && player != null)
        {
            // About one frame in 300 fires, after turning to face the player.
            if(Random.Range(0,300)==0)
            {
                anim.SetTrigger("Attack2");
                transform.LookAt(player.transform.position);
                AudioSource.PlayClipAtPoint(spitSound, this.transform.position, 3f);
                Instantiate(spit, firePoint.transform.position, firePoint.transform.rotation);
            }
        }
    }

    void WayPoint()
    {
        GameObject[] dummies = GameObject.FindGameObjectsWithTag("Dummy");

        int randomIndex = Random.Range(0, dummies.Length);
        aimTarget = dummies[randomIndex];

        dummyMoveOK = true;
    }
}
