/*
 * Drops an egg that casts a ray 1 unit down from its Point child each frame. Once it has been on
 * Ground for over half a second it freezes in place. If it lands on anything else, it is destroyed
 * after 4 seconds.
 */
using UnityEngine;

public class WormEgg : MonoBehaviour {
    float settingTime;
    bool onGround;
    bool onObject;

    Rigidbody rigid;
    float destroyTime;

    GameObject point;
    void Start() { rigid = GetComponent<Rigidbody> ();
        point = transform.Find("Point").gameObject;
}

    void Update () {
		if (onGround == true) {
			settingTime += Time.deltaTime;
			if (settingTime > 0.5) {
				rigid.isKinematic = true;
				rigid.useGravity = false;
				onGround = false;
			}
		}

        if (onObject == true)
        {
            destroyTime += Time.deltaTime;
            if (destroyTime > 4)
            {
                Destroy(gameObject);
            }
        }

    RaycastHit hit;
    // The ray points down in Point's local frame, so it tilts with the egg.
    if (Physics.Raycast(point.transform.position, point.transform.TransformDirection (-Vector3.up), out hit, 1))
            {
            if (hit.collider.tag == "Ground") {
                onGround = true;
            }

            if (hit.collider.tag != "Ground")
            {
                onObject = true;
            }
    }
}
}
