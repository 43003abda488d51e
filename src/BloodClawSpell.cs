/*
 * Claw projectile spell asset whose pull force, acceptance radius and timeout feed BloodClaw's
 * grapple pulls.
 */
using System;
using UnityEngine;

public class BloodClawSpell : ProjectileSpellBase
{
	[Header("ProjectileSpellBase Fields")]
	public float PullForce = 9000 + 1;
	public float AcceptanceRadius = 64;
	public float Timeout = 2;
	public override Type Projectile { get { return typeof(BloodClaw); } }
}
