using UnityEngine;
using static System.Math;

public class ArrowMove : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Moves along local forward each frame with no physics, so turning the object turns its
        // path.
        transform.position += transform.forward * moveSpeed * Time.deltaTime;
    }

    public float moveSpeed;
}
