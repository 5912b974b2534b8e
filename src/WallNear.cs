/*
 * Enables this wall's box collider only while the player is within 5 units of it along one axis.
 * The axis is x for an object named BoxX and z for one named BoxZ.
 */
using UnityEngine;

public class WallNear : MonoBehaviour {
    GameObject player;

    float diz;
    float diz2;

    BoxCollider boxC;
    
    void Start() {
        boxC = GetComponent<BoxCollider>();
    }
    void Update() {
        // The player is looked up each frame, so nothing changes while no object is tagged Player.
        player = GameObject.FindGameObjectWithTag ("Player");

        if (player != null) {
            if (gameObject.name == ("BoxX"))
            {
                diz = player.transform.position.x - transform.position.x;
                // Example: player x 12 and wall x 8 give 4, so the collider is switched on.
                if (Mathf.Abs(diz) < 5)
                {
                    boxC.enabled = true;
                }
                else
                {
                    boxC.enabled = false;
                }
            }

            if (gameObject.name == ("BoxZ"))
            {
                diz2 = player.transform.position.z - transform.position.z;
                if (Mathf.Abs(diz2) < 5)
                {
                    boxC.enabled = true;
                }
                else
                {
                    boxC.enabled = false;
                }
            }

        }
    }
}
