using UnityEngine;

namespace EnemyAI
{
	/// <summary>
	/// Base of every NPC health tracker. TakeDamage3 (a Friend hit by an enemy sword) and
	/// TakeDamage4 (the player's kick) deliver their damage through the overridable TakeDamage.
	/// </summary>
	public abstract class HealthManager : MonoBehaviour
	{
		[HideInInspector]
		public bool dead;

		public abstract void TakeDamage(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin = null);

		public abstract void TakeDamage2(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin = null);

		public void TakeDamage3(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin = null)
		{
			TakeDamage(location, direction, damage, bodyPart, origin);
		}

		public void TakeDamage4(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin = null)
		{
			TakeDamage(location, direction, damage, bodyPart, origin);
		}
	}
}
