/*
 * Base projectile behaviour. Launch, accepted once, stores the spell, the unit direction and the
 * caster, and places the object spawnOffset along that direction from the caster. It then starts
 * the sprite animation and adds a trigger collider with a fully frozen rigidbody. Each frame the
 * projectile steps Speed units along its direction and destroys itself once past Range. Trigger
 * contacts go to the spell's ForEachMob or ForEachNonMob.
 */
using UnityEngine;

// Generic attack object that is launched
// This functionality needs to be subclassed for
// any custom spell behaviour / script-based
// non-AoESpellBase spell
public class Projectile : MonoBehaviour
{
    protected ProjectileSpellBase SpellInstance;
    protected Vector2 Direction;

    protected Vector3 StartPosition;
    protected bool Launched = false;
    protected Transform Caster;

    public void Launch(ProjectileSpellBase spellInstance, Transform caster, Vector2 direction, float spawnOffset)
    {
        if (!Launched)
        {
            SpellInstance = spellInstance;
            Direction = direction.normalized;
            Caster = caster;

            StartPosition = transform.position = (Vector3)((Vector2)caster.position + Direction * spawnOffset);

            Launched = true;

            //Start Animation
            SimpleAnimator animator = gameObject.AddComponent<SimpleAnimator>();

            animator.Play(SpellInstance.Sprites, transform.localPosition, transform.eulerAngles, transform.parent, -1);
            gameObject.AddComponent<PolygonCollider2D>().isTrigger = true;
            Rigidbody2D rb = gameObject.AddComponent<Rigidbody2D>();
            // The body is frozen so physics never moves it, since Update moves the transform
            // directly. The body still lets the trigger report contacts.
            rb.constraints = RigidbodyConstraints2D.FreezeAll;
            if (SpellInstance.RotateToAngle)
            {
                transform.rotation =
                    Quaternion.LookRotation(Vector3.forward, Direction);
            }
        }
        else Debug.LogWarning(SpellInstance.SpellName + " projectile already launched.");
    }

    protected virtual void OnTriggerEnter2D(Collider2D c2d)
    {
        MobController mc = c2d.GetComponent<MobController>();
        if (mc)
            SpellInstance.ForEachMob(mc, SpellInstance.Damage);
        else
            SpellInstance.ForEachNonMob(c2d);
    }

    private void Update()
    {
        if (Launched)
        {
            // Speed is per frame, not per second, so travel speed depends on frame rate.
            transform.position += ((Vector3)(Direction) * SpellInstance.Speed);

            if (Vector2.Distance(transform.position, StartPosition) > SpellInstance.Range)
            {
                Destroy(gameObject);
            }
        }
    }
}
