/*
 * Projectile spell whose launched projectile type is LeechAttack.
 */
using System;
using UnityEngine;


public class Leech : ProjectileSpellBase
{
    public override Type Projectile { get { return typeof(LeechAttack); } }
}
