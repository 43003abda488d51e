using UnityEngine;

public class Bounce : MonoBehaviour
{
    /// <summary>
    /// The boss rises until its y passes this absolute height, not a height relative to where it
    /// started.
    /// </summary>
    public float OffscreenHeight = 32 * 64; // how far up to go offscreen (wants 16:9 ratio)
    public float VerticalSpeed = 16 * 64;   // how fast to go up / down
    public float HangTime = 3;              // how long to stay above shadow
    public float WaveRadius = 16f * 64f;    // radius of shadow wave (wants 2:1 ratio with width being larger)
    public float MaxDamage = 100;           // maximum damage of shadow wave (damage of center of wave)
    public float DistanceBeforeStop = 5;    // distance directly above shadow to stop moving after rising

    private Shadow Shadow;
    private bool Attacking = false;
    private float Timer = 0;
    private bool Rising = true;

    private float OGSpeed;
    private float OGAcc;
    void Awake()
    {
        Shadow = FindObjectOfType<Shadow>();

        OGSpeed = Shadow.gameObject.GetComponent<NavMeshAgent2D>().speed;
        OGAcc = Shadow.gameObject.GetComponent<NavMeshAgent2D>().acceleration;
    }

    // overarching function to confirm this is attacking
    public void AttackPlayer()
    {
        Attacking = true;
        Shadow.FollowBoss = false;
        Shadow.AttackPoint = null;
        Shadow.GetComponent<NavMeshAgent2D>().ChangePath();
        // The attack is aimed at the player's position when it starts; later player movement is
        // ignored.
        GetComponent<DeerBoss>().SpellDirection(FindObjectOfType<PlayerController>().transform.position - transform.position);
    }
    // overarching function to confirm this is attacking
    // supports hitting arbitrary point outside of AOE
    public void AttackPoint(Vector2 point)
    {
        Attacking = true;
        Shadow.FollowBoss = false;
        Shadow.AttackPoint = point;
        Shadow.GetComponent<NavMeshAgent2D>().ChangePath();
        GetComponent<DeerBoss>().SpellDirection(point - (Vector2)transform.position);
    }

    void Update()
    {
        // actual logic
        if (Attacking)
        {
            //team snap up / down to x-alligned with Shadow
            Vector3 pos = Shadow.transform.position;
            // Only x follows the Shadow; y is kept so the rise and fall stay vertical.
            pos.y = transform.position.y;
            transform.position = pos;
            // The agent is off for the whole attack so it does not fight the manual movement;
            // Waves turns it back on.
            GetComponent<NavMeshAgent2D>().enabled = false;

            // move up 
            if (Rising)
            {
                // until offscreen
                if (transform.position.y < OffscreenHeight)
                {
                    transform.position += new Vector3(0, VerticalSpeed * Time.deltaTime);
                    return;
                }
                // counter to hang for some time
                Timer += Time.deltaTime;
                // Once the hang time has passed, the descent starts next frame.
                if (Timer >= HangTime)
                {
                    Rising = false;
                    return;
                }
                // If the Shadow reaches its target early, the hang is cut to its last second;
                // HangTime 3 leaves 1 s.
                if (Timer < HangTime - 1 &&
                    CloserThan(Shadow.transform.position, Shadow.Target, DistanceBeforeStop))
                {
                    Timer = HangTime - 1;
                    return;
                }
            }
            // return to shadow's y
            else
            {
                // The boss falls until it is at or below the Shadow's y, so it may overshoot by
                // one frame's step.
                if (transform.position.y > Shadow.transform.position.y)
                {
                    transform.position -= new Vector3(0, VerticalSpeed * Time.deltaTime);
                }
                else
                {
                    Timer = 0;
                    Rising = true;
                    Attacking = false;

                    Shadow.FollowBoss = true;

                    Waves();
                }
            }
        }
    }

    // speed up/slow down boss
    public void ChangeSpeed(int speed)
    {
        Shadow.gameObject.GetComponent<NavMeshAgent2D>().speed = speed;
        // Acceleration is kept at twice the speed: speed 50 gives 100.
        Shadow.gameObject.GetComponent<NavMeshAgent2D>().acceleration = speed * 2;
    }

    // reset back to original speed
    public void ResetSpeed()
    {
        Shadow.gameObject.GetComponent<NavMeshAgent2D>().speed = OGSpeed;
        Shadow.gameObject.GetComponent<NavMeshAgent2D>().acceleration = OGAcc;
    }

    void Waves()
    {
        foreach (Collider2D entity in Physics2D.OverlapCircleAll(transform.position, WaveRadius))
        {
            PlayerController player = entity.GetComponent<PlayerController>();
            if (player)
            {
                float distance = Vector3.Distance(transform.position, entity.transform.position);
                // Damage falls linearly from the centre: radius 1024, distance 512, MaxDamage 100
                // gives 50.
                player.ModHealth(-MaxDamage * (1 - distance / WaveRadius));
            }
        }
        GetComponent<NavMeshAgent2D>().enabled = true;
    }

    // returns true if two points are closer than given distance
    protected bool CloserThan(Vector3 item1, Vector3 item2, float dist)
    {
        // Compares squared distances, so no square root is needed.
        return (System.Math.Pow(item1.x - item2.x, 2) + System.Math.Pow(item1.y - item2.y, 2) <
        dist * dist);
    }
}
