/*
 * Spell usable only while the caster's Phys2DMovement reports being in a blood pool. Using it
 * calls BecomeSquid on that movement component.
 */
using UnityEngine;

public class SquidKid : NewSpellBase
{
    protected override bool TryUse(Transform caster)
    {
        Phys2DMovement mov = caster.GetComponent<Phys2DMovement>();

        return mov != null && mov.InBloodPool && base.TryUse(caster);
    }

    protected override void UseAction(Transform caster, Vector2 target)
    {
        caster.GetComponent<Phys2DMovement>().BecomeSquid();
    }
}
