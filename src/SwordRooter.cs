using UnityEngine;

public class SwordRooter : MonoBehaviour
{
    /// <summary>
    /// Owner object that hit handlers query through Rooter().
    /// </summary>
    public GameObject rooter;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }


    public GameObject Rooter()
    {
        return rooter;
    }
}
