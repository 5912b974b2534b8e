using UnityEngine;

namespace EnemyAI
{
	/// <summary>The NPC's AI state holder; EnemyHealth only names it.</summary>
	public class StateController : MonoBehaviour
	{
	}
}
