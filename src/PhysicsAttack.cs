/*
 * Applies a physics-cast spell to what its object touches, each object at most once per attack.
 * Mobs take the spell's Damage through ForEachMob, and other colliders go to ForEachNonMob.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhysicsAttack : MonoBehaviour
{
    public PhysCastSpellBase Spell;
    public Transform caster;
    
    void OnCollisionEnter2D(Collision2D col)
    {
        // Solid collisions take the same path as trigger entries.
        OnTriggerEnter2D(col.collider);
    }

    HashSet<GameObject> BeenHit = new HashSet<GameObject>();

    void OnTriggerEnter2D (Collider2D col)
    {
        bool bossPool = false;

        BloodPoolPhysics bloodAttack = caster.gameObject.GetComponent<BloodPoolPhysics>();

        if (bloodAttack != null && bloodAttack.BossPool)
        {
            bossPool = true;
 
        }

        // Passes unless the caster has a BloodPoolPhysics that is not a boss pool and the target
        // is the player; for example, a boss pool still hits the player.
        if (((!bossPool && !col.gameObject.GetComponent<PlayerController>()) || (bossPool)) || bloodAttack == null || !col.GetComponent<PlayerController>())
        {
            if (!col.isTrigger)
            {
                

                if (BeenHit.Add(col.gameObject))
                {
                    MobController mob = col.GetComponent<MobController>();
                    if (mob)
                    {
                        Debug.LogWarning("HERE");
                        Spell.ForEachMob(mob, Spell.Damage);
                    }
                    else
                    {
                        Spell.ForEachNonMob(col);
                    }
                }
            }

        }
        
    }

    

}
