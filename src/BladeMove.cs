using UnityEngine;

public class BladeMove : MonoBehaviour
{
    public float moveSpeed;
    PSMeshRendererUpdater mesh;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Straight flight along local forward at moveSpeed units per second, frame-rate
        // independent.
        transform.position += transform.forward * moveSpeed * Time.deltaTime;
    }


}
