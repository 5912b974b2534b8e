/*
 * Each frame, shows the direct children of this object that are within 200 units of the
 * Player-tagged object and hides the rest. If no player exists, the children keep their last
 * state.
 */
using UnityEngine;

public class EnemyObjectErase : MonoBehaviour
{
    GameObject player;
    float dis;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        if(player != null)
        {
            foreach(Transform item in gameObject.transform)
            {
                // Distance is checked per child. A child 150 units away is shown, and one 250
                // units away is hidden.
                dis = Vector3.Distance(player.transform.position, item.transform.position);
                if(dis < 200f)
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
    }
}
