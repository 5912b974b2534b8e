/*
 * Scatters copies of the dummy prefab as children of this object when it starts, and keeps a
 * counter that callers can read only after eight seconds have passed. The number of copies is 100
 * minus the saved ETREE preference: a saved 30 gives 70 copies at height 230, and a saved 100 or
 * more gives none.
 */
using UnityEngine;

public class ETreeSpawn : MonoBehaviour
{
    public GameObject dummy;
    int childObj;

    float playTime;
    bool childOK;

    int etreeNumber;

    void Start()
    {
        if (PlayerPrefs.HasKey("ETREE"))
        {
            etreeNumber = PlayerPrefs.GetInt("ETREE");
        }
        else
            etreeNumber = 0;

        for (int i = 0; i < 100 - etreeNumber; i++)
        {
            int ido = Random.Range(-2000, 2000);
            int ido2 = Random.Range(-2000, 2000);
            GameObject etree = Instantiate(dummy,
             new Vector3(ido, 230, ido2), transform.rotation);
            etree.transform.parent = this.transform;
        }
    }

    void Update()
    {
        if (childOK == false)
        {
            playTime += Time.deltaTime;
        }
        // Once childOK is set, the timer stops adding time, so the counter stays readable from
        // then on.
        if (playTime >= 8)
        {
            childOK = true;
            playTime = 0;
        }
    }

    public int EtreeNumber()
    {
        if (childOK == true)
        {
            // Before the eight seconds are up this returns 0, even if ChildPlus has already been
            // called.
            return childObj;
        }
        return 0;
    }

    public void ChildPlus()
    {
        childObj += 1;
    }
}
