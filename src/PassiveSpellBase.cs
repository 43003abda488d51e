using System;
using UnityEngine;

[Obsolete]
public abstract class PassiveSpellBase : SpellBase
{
    /// <summary>
    /// Called with no arguments, so any state must come from the instance itself.
    /// </summary>
    public abstract void OnEquip();

    public abstract void OnUnequip();
}
