/*
 * Turns the caster into a moving hitbox. A trigger object with a copy of the caster's polygon
 * shape is spawned at the caster, and the caster is parented to it. Its ChargeAttack component
 * gets the speed, the aim vector and the damage, and does the movement and hits. The cast returns
 * no colliders, so damage comes through ChargeAttack.
 */
using UnityEngine;

public class Charge : PhysCastSpellBase
{
    public float Speed = 15;
    public float duration;
    public float size = 16;
    protected override Collider2D[] PhysCast(Transform caster, Vector2 target)
    {
        GameObject ball = new GameObject("ChargeBall", typeof(ChargeAttack));
        ball.transform.position = caster.position;
        caster.transform.parent = ball.transform;

        ball.AddComponent<PolygonCollider2D>().isTrigger = true;
        // Keeps the copied hull from colliding with the caster's own collider.
        Physics2D.IgnoreCollision(caster.gameObject.GetComponent<Collider2D>(), ball.GetComponent<Collider2D>(), true);
        ball.AddComponent<Rigidbody2D>();
        ball.GetComponent<PolygonCollider2D>().points = caster.gameObject.GetComponent<PolygonCollider2D>().points;
        var direction = (Vector3)(target - (Vector2)caster.position);

        BossController bc;
        if (bc = caster.gameObject.GetComponent<BossController>())
        {
            bc.SpellDirection(direction);
        }

        ball.GetComponent<ChargeAttack>().Speed = Speed;
        ball.GetComponent<ChargeAttack>().direction = direction;
        ball.GetComponent<ChargeAttack>().DPAmount = Damage;

        if (caster.GetComponent<BossController>())
        {
            caster.GetComponent<BossController>().SpellDirection(direction);
        }
        return new Collider2D[0];
    }
}
