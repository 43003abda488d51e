/*
 * Spell base in which Use decides whether UseAction runs: a player caster must first pay BloodCost
 * through TryUse, and any other caster casts without cost.
 */
using System;
using UnityEngine;

[Obsolete("Use NewSpellBase")]
public abstract class ActiveSpellBase : SpellBase
{
    [Header("ActiveSpellBase Fields")]
    public float BloodCost;

    protected abstract void UseAction(Transform caster, Vector2 target);

    protected virtual bool TryUse(PlayerController pc)
    {
        return pc.TrySpendBlood(BloodCost);
    }
    public void Use(MobController mc, Vector2 target)
    {
        // evaluates UseAction if Player can afford it.
        if (mc is PlayerController pc)
        {
            if (TryUse(pc))
                UseAction(mc.transform, target);
        }
        else
        {
            // The bool cast is Unity's destroyed-object check, so a null or destroyed mob passes a
            // null caster.
            UseAction((bool)mc ? mc.transform : null, target);
        }
    }
}
