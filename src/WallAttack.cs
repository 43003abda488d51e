/*
 * Moving wall launched by a WallSpell: Launch sets start, direction and caster, and FixedUpdate
 * advances it by Speed each physics step until it is farther than Range from its start, then
 * destroys it. Mobs it strikes are damaged through the spell's ForEachMob, and bodies staying in
 * contact are pushed away from its centre.
 */
using UnityEngine;


public class WallAttack : MonoBehaviour
{
    private WallSpell SpellInstance;
    private Vector3 Direction;
    private Vector3 StartPosition;
    private bool Launched = false;
    public RaycastHit2D[] hit;
    private int HitCounter;
    private MobController Caster;
    public void Launch(WallSpell spellInstance, Vector2 position, Vector2 direction, MobController caster)
    {
        StartPosition = transform.position = position;
        Launched = true;
        SpellInstance = spellInstance;
        Direction = direction.normalized; // Shot from player to mouse pointer
        Caster = caster;
    }

    void OnCollisionEnter2D(Collision2D c2d)
    {
        MobController mc = c2d.collider.GetComponent<MobController>();
        if (mc)
        {
            SpellInstance.ForEachMob(mc, SpellInstance.Damage);
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        Rigidbody2D rb = collision.collider.GetComponent<Rigidbody2D>();
        // The check is by name, so any body named like the caster is also not pushed.
        if (rb && rb.name != Caster.name) // if it's not us
        {
            float magnitude = 20f;
            // Force grows with offset: a body 10 units from the centre gets a force of 200.
            rb.AddForce((rb.position - (Vector2)transform.position) * magnitude);
        }
    }

    void FixedUpdate()
    {
        if (Launched)
        {
            transform.position += Direction * SpellInstance.Speed;
            if (Vector2.Distance(transform.position, StartPosition) > SpellInstance.Range)
            {
                Destroy(gameObject);
            }
        }
    }
}
