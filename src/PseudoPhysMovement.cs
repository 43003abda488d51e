using UnityEngine;

// Moves an object in a pseudo-realistic manner (with momentum, friction)
[RequireComponent(typeof(MobController))]
public class PseudoPhysMovement : MonoBehaviour
{
    public float MaxAcceleration;
    public float MaxSpeed;
    public float Friction;

    Vector2 Velocity;

    MobController MC;

    private void Awake()
    {
        MC = GetComponent<MobController>();
    }

    private void Update()
    {
        Velocity += MC.GetMovementVector() * MaxAcceleration;

        //  F = f * v
        //  F = ma
        //  -------
        //   a = f * v / m
        float m = 1;
        Vector2 slowdown = (1f / m) * Friction * Velocity;
        // Friction removes a share of velocity every frame, not scaled by time, so slowdown
        // depends on frame rate.
        Velocity = Vector2.ClampMagnitude(Velocity - slowdown, MaxSpeed);

        transform.position += (Vector3)Velocity * Time.deltaTime;
    }
}
