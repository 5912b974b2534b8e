/*
 * Keeps five eggs as children of this object, placing each at height 250 with x and z from -2400
 * to 2399.
 */
using UnityEngine;

public class WormSpawn : MonoBehaviour {

    public GameObject wormEgg;
		int childCount;

	
	void Start () {
		for (int i = 0; i < 5; i++) {
			int x = Random.Range (-2400, 2400);
			int z = Random.Range(-2400, 2400);
			GameObject egg = Instantiate(wormEgg, new Vector3(x, 250, z), transform.rotation);
			egg.transform.parent = transform;

		}

	}
	
	void Update () {
			childCount = gameObject.transform.childCount;
			// Only one egg is added per frame, so several missing eggs are refilled over several
			// frames.
			if (childCount < 5) {
				CreateAngel ();
			}
			
	}
	public int AngelNumber() {
		return childCount;

	}
	void CreateAngel(){
		int x = Random.Range (-2400, 2400);
		int z = Random.Range(-2400, 2400);
		GameObject egg = Instantiate(wormEgg, new Vector3(x, 250, z), transform.rotation);
		egg.transform.parent = transform;
	}
}
