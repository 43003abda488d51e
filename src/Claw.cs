/*
 * Melee cone attack that reports at most the player. Colliders within Range and inside the Angle
 * cone are sorted by distance to the cone's midpoint, and the last player in that order is
 * returned. Mimic bosses take no damage from it.
 */
using System.Linq;
using UnityEngine;

public class Claw : PhysCastSpellBase
{
    [Header("MeleeSpellBase Fields")]
    [Range(0, 360)] public float Angle;
    protected sealed override Collider2D[] PhysCast(Transform caster, Vector2 target)
    {

        // This LINQ command returns all colliders that are within the radius and angle of the spell

        Vector2 direction = target - (Vector2)caster.position;

        var cols = Physics2D.OverlapCircleAll(caster.position, Range).
            Where(c2d => Vector2.Angle(direction, c2d.transform.position - caster.position) <= Angle / 2)
            .OrderBy(c2d => Vector2.Distance(c2d.transform.position, (Vector2)caster.position + (direction.normalized * Range / 2)))
            .ToList();



        Collider2D[] result = new Collider2D[1];

        foreach (Collider2D item in cols)
        {
            if (item.gameObject.GetComponent<PlayerController>())
            {
                result[0] = item;

            }
        }

        return result;
    }

    public override bool ForEachMob(MobController mc, float damage)
    {
        if (mc is MimicBoss)
            return false;

        return base.ForEachMob(mc, damage);
    }
}
