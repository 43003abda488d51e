/*
 * Projectile spell whose launched projectile type is SlimeProjectile.
 */
using System;
using UnityEngine;

public class SlimeSpit : ProjectileSpellBase
{
    public override Type Projectile { get {  return typeof(SlimeProjectile); } }
}
