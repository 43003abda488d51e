/*
 * Spell that fires a projectile instead of hitting an area: PlayAnim discards the animator, and
 * PhysCast adds the Projectile type's component to a new object, launches it from the caster
 * toward the target and reports no hits. OnValidate forces UseSpriteCollision off so UseAction
 * takes the PhysCast path.
 */
using System;
using UnityEngine;

/// <summary>
/// Base spell type that spawn projectiles
/// </summary>
public class ProjectileSpellBase : PhysCastSpellBase
{

    [Header("ProjectileSpellBase Fields")]
    public float Speed = 1;
    public float SpawnOffset = 32;
    public bool RotateToAngle;

    public virtual Type Projectile
    {
        get => typeof(Projectile);
    }

    protected sealed override void PlayAnim(SimpleAnimator animator, Transform caster, Vector2 target)
    {
        Destroy(animator.gameObject);
    }

    protected sealed override Collider2D[] PhysCast(Transform caster, Vector2 target)
    {
        Projectile p = (Projectile)new GameObject(SpellName + " Projectile").AddComponent(this.Projectile);
        p.Launch(this, caster, target - ((Vector2)caster.position), SpawnOffset);
        return new Collider2D[0];
    }

    protected override void OnValidate()
    {
        base.OnValidate();
        UseSpriteCollision = false;
    }

}
