/*
 * Reactivates the child object named Core forty seconds after it becomes inactive, so it can be
 * used again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealRock : MonoBehaviour
{                
    private GameObject core;        
    bool coreOnce;
    void Start()
    {
        core = transform.Find("Core").gameObject;
    }

    
    void Update()
    {
        if (!core.activeSelf && (coreOnce == false))
        {
            // Set before the coroutine starts so later frames with Core still inactive don't start
            // a second timer.
            coreOnce = true;
            StartCoroutine("CoreR");
        }

    }

    IEnumerator CoreR()
    {
        yield return new WaitForSeconds(40.0f);

        coreOnce = false;
        core.SetActive(true);   
    }

}
