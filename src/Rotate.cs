using UnityEngine;

public class Rotate : MonoBehaviour {

    public float speed = 10f;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // Turns speed degrees per second about the local up axis, counterclockwise seen from
        // above.
        transform.Rotate(-Vector3.up * speed * Time.deltaTime);


    }
}
