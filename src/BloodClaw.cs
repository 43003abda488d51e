/*
 * Resolves what a launched claw has hooked. An enemy-cast claw that hits the player pulls the
 * player toward the caster. A player-cast claw that hits an enemy disables the enemy's nav agent
 * and pulls it in. A tilemap hit from either side pulls the caster toward a temporary grapple
 * point at the impact spot, using the spell asset's pull settings. Any other contact is ignored
 * and the claw keeps flying.
 */
using UnityEngine;

public sealed class BloodClaw : Projectile
{
    protected override void OnTriggerEnter2D(Collider2D c2d){
        
        if (Launched)
        {
            // Skips the caster's own collider so the claw cannot hook its thrower.
            if (c2d.transform == Caster.transform) return;
            if (Caster.gameObject.GetComponent<EnemyController>()){
                if (c2d.GetComponent<PlayerController>())
                {
                    c2d.GetComponent<Phys2DMovement>().ApplyPullingForce(Caster.transform, 9000 + 1, 64, 2);
                    
                }
                else if (c2d.GetComponent<UnityEngine.Tilemaps.TilemapCollider2D>())
                {
                   // A bare transform serves as the pull target. It is destroyed after 2 s, the
                   // same as the default Timeout.
                   Transform GrapplePoint = new GameObject("Grapple Point").transform;
                   GrapplePoint.position = this.transform.position;
                   BloodClawSpell spell = (BloodClawSpell)SpellInstance;
                   Caster.GetComponent<Phys2DMovement>().ApplyPullingForce(GrapplePoint, spell.PullForce, spell.AcceptanceRadius, spell.Timeout);
                   Destroy(GrapplePoint.gameObject, 2);
                }
               
                else { return; }
            }
            else if (c2d.GetComponent<EnemyController>())
            {
                // The enemy's nav agent is turned off during the pull, and re-enabled with a new
                // path below once the pull's 2 s timeout has passed.
                c2d.GetComponent<NavMeshAgent2D>().enabled = false;
                c2d.GetComponent<Phys2DMovement>().ApplyPullingForce(Caster.transform, 9000 + 1, 64, 2);
            }
            else if (c2d.GetComponent<UnityEngine.Tilemaps.TilemapCollider2D>())
            {
                Transform GrapplePoint = new GameObject("Grapple Point").transform;
                GrapplePoint.position = this.transform.position;
                BloodClawSpell spell = (BloodClawSpell)SpellInstance;
                Caster.GetComponent<Phys2DMovement>().ApplyPullingForce(GrapplePoint, spell.PullForce, spell.AcceptanceRadius, spell.Timeout);
                Destroy(GrapplePoint.gameObject, 2);
            }
            else { return; }
            // Only a target with a nav agent, which here is the pulled enemy, gets EnableNav
            // scheduled. The claw is destroyed after any handled hit.
            NavMeshAgent2D agent = c2d.GetComponent<NavMeshAgent2D>();
            if (agent)
            {
                agent.GetComponent<EnemyController>().Invoke("EnableNav", 2);
            }
            Destroy(this.gameObject);
        }
    }
}
