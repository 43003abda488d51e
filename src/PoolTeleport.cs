/*
 * Teleport spell for a caster standing in a blood pool. The cast moves the caster to the target
 * only if a ray there hits a blood pool.
 */
using UnityEngine;

public class PoolTeleport : NewSpellBase
{
    public GameObject particleEffect;
    protected override bool TryUse(Transform caster)
    {
        Debug.Log("teleport TryUse");
        Phys2DMovement mov = caster.GetComponent<Phys2DMovement>();
        // The cast effect plays on every attempt, before the pool and base checks decide whether
        // the spell is used.
        ParticleSystem teleportCast = Instantiate(particleEffect).GetComponent<ParticleSystem>();
        teleportCast.transform.position = caster.transform.position; 
        teleportCast.Play();
        return mov && mov.InBloodPool && base.TryUse(caster);
    }

    protected override void UseAction(Transform caster, Vector2 target)
    {
        Debug.Log("teleport UseAction");
      
        RaycastHit2D[] hits = Physics2D.GetRayIntersectionAll(new Ray(target, Vector3.back));
        foreach (RaycastHit2D item in hits)
        {
            if (item.transform.GetComponent<BloodPoolPhysics>())
            {
                caster.transform.position = target;
                Debug.Log("attempted teleport");

                return;
            }
        }
    }
}
