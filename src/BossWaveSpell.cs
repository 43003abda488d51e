/*
 * Area spell that, on top of the base handling, destroys any blood pool object its area touches.
 */
using UnityEngine;

public class BossWaveSpell : AoESpellBase
{
    public override bool ForEachNonMob(Collider2D c2d)
    {
        if (c2d.GetComponent<BloodPoolPhysics>())
            Destroy(c2d.gameObject);
        return base.ForEachNonMob(c2d);
    }
    public override bool ForEachMob(MobController mc, float damage)
    {

        return base.ForEachMob(mc, damage);
    }
}
