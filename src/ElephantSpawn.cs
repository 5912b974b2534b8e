/*
 * Instantiates one elephantBoss at this object's position and rotation at start and parents it
 * under this object.
 */
using UnityEngine;

public class ElephantSpawn : MonoBehaviour
{
    public GameObject elephantBoss;
    void Start()
    {
        GameObject EB = Instantiate(elephantBoss, transform.position, transform.rotation);
       EB.transform.parent = transform;



    }


    void Update()
    {

    }
}
