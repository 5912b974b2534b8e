/*
 * Bomb whose sphere collider and audio stay off until 3.5 seconds have passed. At that point both
 * are turned on and the object is removed 1.6 seconds later.
 */
using UnityEngine;

public class MagicBomb : MonoBehaviour
{      
    private SphereCollider col;
    private float bombTime;    
    private AudioSource audioA;    
                                                               
    void Start()
    {
        col = GetComponent<SphereCollider>();
        col.enabled = false;

        audioA = GetComponent<AudioSource>();
        audioA.enabled = false;
    }

    void Update()
    {
        bombTime = bombTime + Time.deltaTime;

        // This check keeps passing on every frame after 3.5 seconds and calls Destroy again each
        // time.
        if (bombTime >= 3.5f)
        {                        
            col.enabled = true;
            audioA.enabled = true;

            Destroy(gameObject, 1.6f);
        }
    }
}
