/*
 * Stores one obelisk number, set through ObeliskNumberIn and read through ObeliskNumberOut; it is
 * 0 until set.
 */
using UnityEngine;

public class ObjectNumber : MonoBehaviour
{
    // オベリスクの番号
	int obeliskNumber;

    void Start()
    {
    }

    void Update()
    {
    }

    // Number値を与える
	public void ObeliskNumberIn(int num)
	{
		obeliskNumber = num;
	}

    // Number値を取り出す
    public int ObeliskNumberOut()
	{
		return obeliskNumber;
	}
}
