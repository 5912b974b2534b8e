/*
 * Spawns 50 copies of the dummy prefab at random positions at start and parents each one under
 * this spawner.
 */
using UnityEngine;

public class DummySpawn : MonoBehaviour
{

    public GameObject dummy;
    void Start()
    {
        
        for (int i = 0; i < 50; i++) {
            // Integer Range excludes the maximum, so horizontal values run from -2300 to 2299 and
            // heights from 270 to 479.
            int z = Random.Range(-2300, 2300);
            int x = Random.Range(-2300, 2300);
            int y = Random.Range(270, 480);
            // The value named z becomes the world X coordinate and x becomes world Z.
            GameObject e2 = Instantiate(dummy, new Vector3(z, y, x), transform.rotation);
            e2.transform.parent = transform;

            
        }
    }

  
    void Update()
    {

    }
}
