/*
 * Spell usable only when a blood pool collider lies within radius of the caster. Casting sends
 * ActivateSpikes with damage to every blood pool in that circle.
 */
using UnityEngine;

public class SpellPoolSpike : NewSpellBase
{
    public float radius;
    public float damage;
    protected sealed override void UseAction(Transform caster, Vector2 target)
    {


        foreach (Collider2D col in Physics2D.OverlapCircleAll(caster.position, radius))
        {

            if (col.GetComponent<BloodPoolPhysics>())
            {
                // SendMessage requires a receiver by default, so it logs an error if the pool
                // object has no ActivateSpikes method.
                col.SendMessage("ActivateSpikes", damage);
               
            }
        }
    }

    protected sealed override bool TryUse(Transform caster)
    {
        Collider2D[] Hit = Physics2D.OverlapCircleAll(caster.position, radius);
        
        bool HitPool = false;
        foreach (Collider2D col in Hit)
        {
            
            if (col.GetComponent<BloodPoolPhysics>())
            {
                HitPool = true;
                break;
            }
        }

        return HitPool && base.TryUse(caster);
    }
}
