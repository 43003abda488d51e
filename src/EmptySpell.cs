/*
 * Placeholder spell whose TryUse always returns false and whose action does nothing.
 */
using UnityEngine;

public sealed class EmptySpell : NewSpellBase
{
    protected override bool TryUse(Transform caster)
    {
        return false;
    }

    protected override void UseAction(Transform caster, Vector2 target)
    {
        
    }
}
