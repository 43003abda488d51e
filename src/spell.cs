/*
 * Spells kept as ScriptableObject assets. Use finds a shared AudioSource once and runs TryUse to
 * pay the cost. If that succeeds, it plays the sound, sets the caster's state to SpellType when
 * the caster is the player, and calls the subclass's UseAction. The melee, beam and AoE variants
 * only supply how PhysCast gathers colliders. ImmunitySpellBase spawns an Immunity object for the
 * caster's MobController.
 */
using System;
using System.Linq;
using UnityEngine;

#region Spell Core

public abstract class NewSpellBase : ScriptableObject
{
    [Header("NewSpellBase Fields")]
    public string SpellName;
    [Multiline] public string Description;

    public BloodType BloodType;
    public Sprite Icon;
    public float BloodCost;
    public float Healing;
    public float Range;
    
    public AudioClip Sound;

    //This must line up with a State in MobController, to trigger aninmations
    public MobController.State SpellType;
    private static AudioSource AS;

    //For inspector use only
    [HideInInspector] public bool Foldout;

    // Must be implemented to perform spell action. (Like trigger animations) 
    protected abstract void UseAction(Transform caster, Vector2 target);
    // Used to perform spell *costs* like decreasing health or whatever
    // Can be overridden to add control flow before action is taken
    // WARNING: CALL BASE FUNCTION TO ACTUALLY PERFORM SPELL
    protected virtual bool TryUse(Transform caster)
    {
        if (caster)
        {
            PlayerController pc;
            if (pc = caster.GetComponent<PlayerController>())
            {
                // The player pays from HP through TrySpendBlood; any other caster, or a null one,
                // casts for free.
                return pc.TrySpendBlood(BloodCost);
            }
        }
        return true;
    }

    public void Use(Transform caster, Vector2 target)
    {
        if (!AS) 
        {
            // Static, so every spell shares the first AudioSource found in the scene.
            AS = FindObjectOfType<AudioSource>();
        }

        if (TryUse(caster))
        { 
        print(AS + " " + Sound);
        AS.PlayOneShot(Sound);
        
        if (caster.GetComponent<PlayerController>())
        {
            caster.GetComponent<MobController>().state = SpellType;
            Debug.Log(SpellType.ToString());
        }
            UseAction(caster, target);
        }
        
    }

    public static void print(object message) => MonoBehaviour.print(message);

    [EnumFlag]
    public TargetMode TargetMode = TargetMode.Range | TargetMode.LineStatic;
    public float Cooldown = 0.5f;
}
#endregion

#region MeleeSpell
// Sphere spell with propper angle
public class MeleeSpellBase : PhysCastSpellBase
{
    [Header("MeleeSpellBase Fields")]
    [Range(0, 360)] public float Angle;
    protected sealed override Collider2D[] PhysCast(Transform caster, Vector2 target)
    {
        Vector2 direction = target - (Vector2)caster.position;
        // Keeps colliders within Range whose centre lies within half of Angle from the aim
        // direction; Angle 90 allows 45 degrees either side.
        return Physics2D.OverlapCircleAll(caster.position, Range)
            .Where(c2d =>
            Vector2.Angle(direction, (Vector2)(c2d.transform.position - caster.position)) <= (Angle / 2))
            .ToArray();
    }
}

#endregion

#region BeamSpell

public class BeamSpellBase : PhysCastSpellBase
{
    protected sealed override Collider2D[] PhysCast(Transform caster, Vector2 target)
    {
        // Returns every collider along the ray up to Range, not only the first one.
        return Array.ConvertAll(Physics2D.RaycastAll(caster.position, target - (Vector2)caster.position, Range), rh2d => rh2d.collider);
    }
}
#endregion

#region AoESpell
// No angle spell
public class AoESpellBase : PhysCastSpellBase
{
    [Header("AoESpellBase Fields")]
    public float Radius;
    protected override Collider2D[] PhysCast(Transform caster, Vector2 target)
    {
        Debug.LogWarning("Make this sealed again");
        // The circle is centred on the target rather than the caster and uses Radius, not Range.
        return Physics2D.OverlapCircleAll(target, Radius);
    }
    protected override void PlayAnim(SimpleAnimator animator, Transform caster, Vector2 target)
    {
        animator.Play(Sprites, target, Vector3.zero, null, 1);
    }
}
#endregion

#region Special Spells

#region Immunity

public class ImmunitySpellBase : NewSpellBase
{
    protected override void UseAction(Transform caster, Vector2 target)
    {
        new GameObject(SpellName, new Type[] { typeof(PolygonCollider2D) })
            .AddComponent<Immunity>()
            .castImmunity(caster.GetComponent<MobController>());
    }
}
#endregion

#endregion
