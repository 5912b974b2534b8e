/*
 * Empty MonoBehaviour whose Start, Update, AttackDelay, ShieldE and DamageDelay all do nothing.
 */
using UnityEngine;

public class DummyPlayer : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
   
    public void AttackDelay()
    {


    }


    public void ShieldE()
    {

    }
    public void DamageDelay()
    {


    }
}
