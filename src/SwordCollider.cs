/*
 * Forwards trigger hits to the struck object's enemy script by calling EnemyHit2 with its position
 * and this object. Off lets the owner's PlayerAction turn the box off.
 */
using UnityEngine;

public class SwordCollider : MonoBehaviour
{
    public GameObject rooter;
   
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {

    }
   void OnTriggerEnter(Collider other) 
    {
        Debug.Log( other.gameObject.tag);
        
        // The checks run in order EnemyA4, EnemyA2, Boss1, so an object carrying several of these
        // gets only the first one's EnemyHit2.
        if(other.gameObject.GetComponent<EnemyA4>() !=null)
        {
            other.gameObject.GetComponent<EnemyA4>().EnemyHit2(other.transform.position,transform.gameObject);
            return;
        }
        else if(other.gameObject.GetComponent<EnemyA2>() !=null)
        {
            other.gameObject.GetComponent<EnemyA2>().EnemyHit2(other.transform.position,transform.gameObject);
            return;
        }
        else if(other.gameObject.GetComponent<Boss1>() !=null)
        {
            other.gameObject.GetComponent<Boss1>().EnemyHit2(other.transform.position,transform.gameObject);
            return;
        }
    }



    public GameObject Rooter()
    {
        return rooter;
    }

    public void Off()
    {
        rooter.GetComponent<PlayerAction>().BoxOff();
    }
}
