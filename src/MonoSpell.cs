/*
 * Spawns, under the caster, an object carrying the component type named by MonoBehaviour, using
 * the target as its local offset.
 */
using System;
using UnityEngine;

public sealed class MonoSpell : NewSpellBase
{
    [Header("MonoSpell Fields")]
    public string MonoBehaviour;

    protected override bool TryUse(Transform caster)
    {
        return true;
    }

    protected override void UseAction(Transform caster, Vector2 target)
    {
                        
        Transform t = new GameObject(MonoBehaviour,
            System.Type.GetType(MonoBehaviour, true)).transform;
        
        t.parent = caster;
        t.localPosition = target;
    }
}
