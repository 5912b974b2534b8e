using UnityEngine;

/// <summary>
/// The player's health: starts at GameManager.HPMax, enemy hits lower it, heals raise it up to the
/// maximum. At 0 the player dies (PlayerAction.DeathAnim) and the game is over.
/// </summary>
public class SimplePlayerHealth : MonoBehaviour
{
    float health;

    void Start()
    {
        health = GameManager.HPMax;
    }

    public float PHealth()
    {
        return health;
    }

    public void TakeDamage(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin = null)
    {
        if (health <= 0)
        {
            return;
        }
        health -= damage;
        if (health <= 0)
        {
            health = 0;
            GetComponent<PlayerAction>().DeathAnim();
        }
    }

    public void TakeDamage2(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin = null)
    {
        TakeDamage(location, direction, damage, bodyPart, origin);
    }

    public void HPPlus(float hp)
    {
        health = Mathf.Min(health + hp, GameManager.HPMax);
    }
}
