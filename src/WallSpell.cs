/*
 * Projectile spell whose launched projectile type is WallProj.
 */
using System;
using UnityEngine;

public class WallSpell : ProjectileSpellBase
{
    public override Type Projectile { get { return typeof(WallProj); } }
}
