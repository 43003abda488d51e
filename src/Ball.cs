/*
 * Spawns a circle-collider object at the caster, parents the caster to it, and each frame moves it
 * by the aim vector times Speed. That collider is PhysCast's result.
 */
using UnityEngine;

public class Ball : PhysCastSpellBase
{
    public float Speed;
    public float duration;
    public float size = 16;
    private GameObject ball;
    private Vector3 direction;
    Transform spellCaster;
    protected override Collider2D[] PhysCast(Transform caster, Vector2 target)
    {

        spellCaster = caster;
        ball = new GameObject("BloodBall", typeof(CircleCollider2D));
        ball.GetComponent<CircleCollider2D>().radius = size;
        ball.AddComponent<Rigidbody2D>();
        ball.transform.position = caster.position;
        caster.transform.parent = ball.transform;
        // This vector is not normalized, so the step per frame grows with the distance to the
        // target.
        direction = (Vector3)(target - (Vector2)caster.position);

        return new Collider2D[] { ball.GetComponent<Collider2D>() };
    }
    private void Update()
    {
        ball.transform.position += direction * Speed;
    }
}
