/*
 * Raises the object at 5 units per second for its first 0.6 seconds of updates, about 3 units in
 * all.
 */
using UnityEngine;

public class TrapMove : MonoBehaviour
{
   float trapTime;
	void Start()
	{
		
	}

    void Update()
    {
        
        trapTime +=Time.deltaTime;

        if(trapTime<0.6f)
        {
           transform.position +=new Vector3(0,5.0f*Time.deltaTime,0);         
        }
    }
}
