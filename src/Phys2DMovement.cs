/*
 * Drives a Rigidbody2D from the MobController's movement vector in FixedUpdate. It adds force
 * along the input scaled by the current acceleration, pushes back when speed exceeds the current
 * max, and zeroes velocity when there is no input. The Cur values start from the inspector values
 * and are replaced by ModPhysics and ResetPhysics, which pools call on stay and exit.
 * ApplyPullingForce adds a temporary pull toward a transform.
 */
using UnityEngine;


[RequireComponent(typeof(MobController))]
public class Phys2DMovement : MonoBehaviour
{
    bool InBloodPool_ = false;
    public float Acceleration;
    public float MaxSpeed;
    public float Deceleration;
    public bool InBloodPool
    {
        get
        {
            return InBloodPool_;
        }
        set
        {
            // Leaving a pool calls BecomeKid before the flag is cleared.
            if (!value) BecomeKid();
            InBloodPool_ = value;
        }
    }
    private float CurAcceleration;
    private float CurMaxSpeed;
    private float CurDeceleration;
    
    // Just for the pulling attack.
    private float PullForce;
    private float AcceptanceRadius;
    private Transform PullTowards;
    private float StopPullingTime;

    MobController mc;
    Rigidbody2D rb2d;

    void Start()
    {
        mc = GetComponent<MobController>();
        rb2d = GetComponent<Rigidbody2D>();
        CurAcceleration = Acceleration;
        CurMaxSpeed = MaxSpeed;
        CurDeceleration = Deceleration;
    }

    private void FixedUpdate()
    {
        if (PullTowards)
        {
            rb2d.AddForce(((Vector2)(PullTowards.position - transform.position).normalized) * PullForce);
            // The pull ends on reaching AcceptanceRadius or at the timeout, whichever comes first;
            // force is still applied on that final step.
            if(Vector3.Distance(PullTowards.position, transform.position) <= AcceptanceRadius || Time.time >= StopPullingTime)
            {
                PullTowards = null;
            }
        }

        Vector2 dir = mc.GetMovementVector();

        rb2d.AddForce(dir * CurAcceleration);

        if (rb2d.velocity.magnitude > CurMaxSpeed)
        {
            // The back push is acceleration plus deceleration, which outweighs the forward input
            // force by CurDeceleration. For example, 50 + 20 gives 70 back against 50 forward.
            rb2d.AddForce(-rb2d.velocity.normalized * (CurAcceleration + CurDeceleration));
        }

        if (dir == Vector2.zero && rb2d.velocity != Vector2.zero)
        {
            // With no input the body stops at once instead of slowing down gradually.
            rb2d.velocity = Vector2.zero;
        }
    }

    public void ModPhysics(float ModAcceleration, float ModMaxSpeed, float ModDeceleration)
    {
        // Offsets are added to the base values, not to the current ones, so calling this every
        // frame gives the same result instead of stacking.
        CurAcceleration = Acceleration + ModAcceleration;
        CurMaxSpeed = MaxSpeed + ModMaxSpeed;
        CurDeceleration = Deceleration + ModDeceleration;
    }

    public void ApplyPullingForce(Transform towards, float pullForce, float acceptanceRadius, float timeout)
    {
        PullTowards = towards;
        PullForce = pullForce;
        AcceptanceRadius = acceptanceRadius;
        StopPullingTime = Time.time + timeout;
    }

    public void ResetPhysics()
    {
        CurAcceleration = Acceleration;
        CurMaxSpeed = MaxSpeed;
        CurDeceleration = Deceleration;
    }

    public void BecomeSquid()
    {
        
    }

    public void BecomeKid()
    {
        
    }
}
