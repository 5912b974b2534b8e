using UnityEngine;

namespace EnemyAI
{
	/// <summary>
	/// Root of the NPC health HUD prefab: the bar under it stays hidden until the NPC is hit.
	/// </summary>
	public class HealthBillboardManager : MonoBehaviour
	{
		GameObject bar;

		void Awake()
		{
			bar = transform.Find("Bar").gameObject;
			bar.SetActive(false);
		}

		public void SetVisible()
		{
			bar.SetActive(true);
		}
	}
}
