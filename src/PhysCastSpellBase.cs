/*
 * Spell base that plays a cast animation and then affects what it hits, in one of two ways. With
 * UseSpriteCollision off, UseAction gathers colliders through the subclass's PhysCast and passes
 * each mob to ForEachMob and each other collider to ForEachNonMob, skipping the caster. With it
 * on, a PhysicsAttack on the animator object handles hits and is given this spell and the caster.
 * Caster is stored on the spell in UseAction for ForEachMob to read, and each cast overwrites it.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// base Spell class for PhysCastSpells.
/// </summary>
public abstract class PhysCastSpellBase : NewSpellBase
{
    [Header("PhysCastSpellBase Fields")]

    public float Damage;
    public bool UseSpriteCollision = true;
    public Texture2D SpriteSheet;
    public Sprite[] Sprites;

    private Transform Caster = null;
    protected abstract Collider2D[] PhysCast(Transform caster, Vector2 target);

    protected sealed override void UseAction(Transform caster, Vector2 target)
    {
        Caster = caster;
        // An out-of-range target only logs a warning; the cast still goes ahead.
        if (Vector2.Distance(caster.position, target) > Range)
        {
            Debug.LogWarning("Passed target is out of range of castPosition for " + this.GetType());
        }


        SimpleAnimator animator = new GameObject("Spell Animator").AddComponent<SimpleAnimator>();
        PlayAnim(animator, caster, target);
        if (!UseSpriteCollision)

        {
            var allHit = PhysCast(caster, target);

            Debug.Log($"{SpellName} hit: " + string.Join(", ", Array.ConvertAll(allHit, c2d => c2d.name)));
            // Once a handler returns true, later colliders of that kind are ignored; both handlers
            // shown here return false, so every hit is processed.
            bool HitMob = true;
            bool HitNonMob = true;

            for (int i = 0; i < allHit.Length; i++)
            {
                if (allHit[i].transform == caster)
                {
                    Debug.Log("Hit Castor");
                    continue;
                }
                MobController mobController = allHit[i].GetComponent<MobController>();
                if (mobController && HitMob)
                {
                    HitMob = !ForEachMob(mobController, Damage);
                }
                // hit something I don't know
                else if (!mobController && HitNonMob)
                {
                    HitNonMob = !ForEachNonMob(allHit[i]);
                }
            }
        }
        else
        {
            if (SpellName.Equals("PoolAttack"))
            {
                animator.gameObject.layer = 14;
            }
            // switch to hitbox 
            animator.gameObject.AddComponent<ColliderUpdater>().gameObject.AddComponent<PhysicsAttack>().Spell = this;
            // This Physics2D setting is global, so after such a cast it stays in effect for every
            // object on these layers.
            Physics2D.IgnoreLayerCollision(14, 15);
            animator.GetComponent<PhysicsAttack>().caster = caster;
        }
    }

    protected virtual void PlayAnim(SimpleAnimator animator, Transform caster, Vector2 target)
        => animator.Play(Sprites, Vector3.zero, new Vector3(0, 0, 180 + Vector2.SignedAngle(Vector2.right, target - (Vector2)caster.position)), caster);

    public virtual bool ForEachMob(MobController mc, float damage)
    {
        // avoid AOEs between enemies
        if (mc.GetComponent<EnemyController>() &&
            Caster.gameObject.GetComponent<EnemyController>())
        {
            return false;
        }

        // Magic number, assumes each sprite will be 1 frame in SimpleAnimator
        float delay = UseSpriteCollision ? 0 : 0.066666666f * (Sprites.Length / 2);
        mc.ModHealth(-damage, delay);
        mc.state = MobController.State.Flinch;

        // effect end if this is true.
        return false;
    }

    public virtual bool ForEachNonMob(Collider2D c2d)
    {
        // some kind of generic replacement for hit something I don't know
        var ht = c2d.GetComponent<HitTest>();
        if (ht)
        {
            ht.ChangeColor();
        }
        return false;
    }

    protected virtual void OnValidate ()
    {

    }
}
