using System;
using System.Linq;
using UnityEngine;

[Obsolete("Use PhysCastSpellBase")]
public abstract class AttackSpellBase : ActiveSpellBase
{
    [Header("AttackSpellBase Fields")]
    public float Range;
    public float Damage;
    public DamageFalloff FalloffMethod;
    /// <summary>
    /// set as 0 to ignore
    /// </summary>
    public int MaxNumHits;
    public Texture2D SpriteSheet;
    public Sprite[] Sprites;

    private const string EXPLANATION =
        // making this constant just so it's the last data member in the Inspector.
        "Depends on value of DamageFalloff\r\n" +
        "None: Value ignored\r\n" +
        "DistanceLinear: Value ignored\r\n" +
        "DistanceExponential: Used in equation\r\n    e^(-Value*e*x), default 1\r\n" +
        "HitOrderReduction: Value subtracted from Damage\r\n    for each additional hit\r\n" +
        "HitOrderPercentage: Current hit will do Value *\r\n    damage of previous hit";
    [Tooltip(EXPLANATION)]
    public float FalloffCoefficient = 1;

    /// <summary>
    /// True when hits are limited or damage depends on hit order, so the order of cast results
    /// affects damage.
    /// </summary>
    public bool HitOrderMatters
    {
        get => FalloffMethod == DamageFalloff.HitOrderReduction
        || FalloffMethod == DamageFalloff.HitOrderPercentage
        || MaxNumHits > 0;
    }

    public enum DamageFalloff
    {
        None,
        DistanceLinear,
        DistanceExponential,
        HitOrderReduction,
        HitOrderPercentage
    }

    protected abstract Collider2D[] PhysCast(Transform caster, Vector2 target);

    protected sealed override void UseAction(Transform caster, Vector2 target)
    {
        // A destroyed or null caster has no position to cast from, so nothing is cast.
        if (!caster) return;
        SimpleAnimator animator = new GameObject("Spell Animator").AddComponent<SimpleAnimator>();
        animator.GetComponent<SpriteRenderer>().sortingLayerName = "Player";
        animator.Play(Sprites, Vector3.zero, new Vector3(0, 0, 180 + Vector2.SignedAngle(Vector2.right, target - (Vector2)caster.position)), caster);
        if (Vector2.Distance(caster.position, target) > Range)
        {
            Debug.LogWarning("Passed target is out of range of castPosition for " + this.GetType());
        }

        var allHit = PhysCast(caster, target);

        Debug.Log("Hit: " + string.Join(", ", Array.ConvertAll(allHit, c2d => c2d.name)));

        int mobHits = 0;
        for (int i = 0; i < allHit.Length; i++)
        {
            if (allHit[i].transform == caster)
            {
                continue;
            }
            MobController mobController = allHit[i].GetComponent<MobController>();
            if (mobController)
            {
                // Only mobs count toward hit-order falloff and MaxNumHits.
                ForEachMob(mobController, CalcDamageFalloff(Vector2.Distance(allHit[i].transform.position, caster.position), mobHits++));
            }
            else
            {
                ForEachNonMob(allHit[i], animator);
            }
        }
        
    }

    protected virtual void ForEachMob(MobController mc, float damage)
    {
        // Magic number, assumes each sprite will be 1 frame in SimpleAnimator
        float delay = 0.066666666f * (Sprites.Length / 2);
        mc.ModHealth(-damage, delay);
    }

    protected virtual void ForEachNonMob(Collider2D c2d, SimpleAnimator sa)
    {
        var ht = c2d.GetComponent<HitTest>();
        if (ht)
        {
            ht.ChangeColor();
        }
    }

    /// <summary>
    /// if denominator or any argument to math function are zero returns pretty funky numbers.
    /// do not pass in a value as zero if you intend to use nonzero on.
    /// </summary>
    /// <param name="distanceToTarget"></param>
    /// <param name="targetIndex"></param>
    /// <returns>modded damge to mob</returns>
    public float CalcDamageFalloff(float distanceToTarget, int targetIndex)
    {
        // Hits at or past MaxNumHits deal 0; with MaxNumHits 3, indices 0 to 2 land.
        if (MaxNumHits > 0 && targetIndex >= MaxNumHits)
        {
            return 0;
        }

        switch (FalloffMethod)
        {
            case DamageFalloff.None:                return Damage;
            // Linear: with Range 10 and distance 5, half damage. Beyond Range, Lerp clamps to 0.
            case DamageFalloff.DistanceLinear:      return Mathf.Lerp(Damage, 0, distanceToTarget / Range);
            // With coefficient 1, damage at full Range is e^-e, about 0.066 of Damage.
            case DamageFalloff.DistanceExponential: return Mathf.Exp(-Mathf.Exp(1) * FalloffCoefficient * distanceToTarget / Range) * Damage;
            // Equals Coefficient^index * Damage; with 0.5, the hits deal 100%, 50%, 25%. A
            // coefficient of 0 gives infinity or NaN.
            case DamageFalloff.HitOrderPercentage:  return Mathf.Pow(1 / FalloffCoefficient, -targetIndex) * Damage;
            // Clamped at 0 so later hits never heal: Damage 10, coefficient 4 gives 10, 6, 2, 0.
            case DamageFalloff.HitOrderReduction:   return Mathf.Clamp(Damage - targetIndex * FalloffCoefficient, 0, float.MaxValue);
            default:
                Debug.LogError($"Undefined DamageFalloff enum value: {FalloffMethod}");
                return 0;
        }
    }

    protected void OnValidate()
    {
    }
}
