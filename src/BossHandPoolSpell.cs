/*
 * Runs the base area cast, then spawns an object whose BossHandPool is given the casting mob, the
 * hit colliders and the target.
 */
using UnityEngine;

public class BossHandPoolSpell : AoESpellBase
{
	protected override Collider2D[] PhysCast(Transform caster, Vector2 target)
	{
		Collider2D[] cols = base.PhysCast(caster, target);
		GameObject go = new GameObject(SpellName, typeof(PolygonCollider2D));
        go.AddComponent<BossHandPool>().castHandPool(caster.GetComponent<MobController>(), cols, target);
		return cols;
	}
    public override bool ForEachMob(MobController mc, float damage)
    {
        return base.ForEachMob(mc, damage);
    }
}
