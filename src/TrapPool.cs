/*
 * Area spell for casters with Phys2DMovement. It flags the first blood pool found under the target
 * as a trap pool and returns an empty collider array.
 */
using UnityEngine;

public class TrapPool : AoESpellBase
{
    protected override bool TryUse(Transform caster)
    {
        return caster.GetComponent<Phys2DMovement>() && base.TryUse(caster);
    }

    protected override Collider2D[] PhysCast(Transform caster, Vector2 target)
    {
        Debug.LogWarning("Needs to be updated to new architecture");

        RaycastHit2D[] hits = Physics2D.GetRayIntersectionAll(new Ray(target, Vector3.back));
        foreach (RaycastHit2D item in hits)
        {
            if (item.transform.GetComponent<BloodPoolPhysics>())
            {
                item.transform.GetComponent<BloodPoolPhysics>().TrapPool = true;
                break;
            }
        }

        return new Collider2D[0];
    }
}
