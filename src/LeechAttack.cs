/*
 * Projectile that turns an enemy caster into a dash toward the first solid thing along its aim.
 * Once launched, Start adds a trigger box and records where the caster stood. FixedUpdate casts a
 * ray from the caster along Direction; on a non-trigger hit other than the caster it disables
 * navigation, sets velocity and switches from launched to attacking. While attacking, this object
 * rides on the caster until the dash covers Range or the hit distance, then restores the enemy and
 * destroys itself.
 */
using UnityEngine;

public class LeechAttack : Projectile
{

    // How long to strech spell on touch
    public float stickTime;
    private bool attacking = false;
    private Vector3 originalPosition;
    private float targetDist;

    void Start()
    {
        if (Launched)
        {
            // hooking get direction so changing SpawnOffest changes both this 
            // collider and the one in SpellSlots, whoops
            gameObject.AddComponent<BoxCollider2D>().size = new Vector2(128, 128);
            GetComponent<BoxCollider2D>().isTrigger = true;
            // Distance travelled in the dash is measured from this point.
            originalPosition = Caster.transform.position;
            // A zero direction gives nothing to dash toward, so the attack ends at once.
            if (Direction == Vector2.zero)
            {
                Destroy(gameObject);
            }
        }
    }

    private void FixedUpdate()
    {
        // checks for hit
        if (Launched)
        {
            var  targets =  Physics2D.RaycastAll((Vector2)Caster.position, Direction);

            if (targets[0].collider != null && Caster.GetComponent<EnemyController>())
            {
                foreach (RaycastHit2D target in targets)
                {
                    // Only the first entry that is solid and not the caster starts the dash.
                    if (!target.collider.isTrigger && target.collider.transform != Caster)
                    {
                        Rigidbody2D rb = Caster.GetComponent<Rigidbody2D>();
                        Caster.GetComponent<NavMeshAgent2D>().enabled = false;
                        rb.GetComponent<Rigidbody2D>().velocity = Direction * SpellInstance.Speed;
                        // Example: a wall 300 units from the start point with Range 500 ends the
                        // dash after 300 units.
                        targetDist = Vector3.Distance(originalPosition, target.transform.position);
                        Launched = false;
                        attacking = true;
                        Caster.GetComponent<LeechController>().SpellDirection(Direction);
                        break;
                    }
                }
            }
        }
        if (attacking == true)
        {
            if (Caster != null)
            {
                if (Caster.GetComponent<EnemyController>())
                {
                    gameObject.transform.position = Caster.transform.position;
                    float currentDist = Vector3.Distance(originalPosition, Caster.position);
                    // Either limit ends the dash, whichever is reached first.
                    if (currentDist >= SpellInstance.Range || currentDist >= targetDist)
                    { // reset speeds
                        if (Caster.GetComponent<LeechController>())
                        {
                            resetEnemy();
                        }

                        attacking = false;
                        Destroy(this.gameObject); // probably smart to destroy this atk once it connects
                    }
                    else
                    {
                        // Phys2DMovement stops a mob with no move input each step, so the dash is kept up.
                        Caster.GetComponent<Rigidbody2D>().velocity = Direction * SpellInstance.Speed;
                    }
                }
            }
            else
            {
                Destroy(this.gameObject); // Destroy script if there is no Caster
            }
        }
        
    }

    

    // what happens when the projectile collides with a mob
    protected override void OnTriggerEnter2D(Collider2D c2d)
    {
        // Only enemy casters deal leech damage here.
        if (Caster.GetComponent<EnemyController>())
        {
            PlayerController pc = c2d.GetComponent<PlayerController>();
            if (pc)
            {
                LeechController lc = Caster.GetComponent<LeechController>();

                // The size grows before it is read, so the damage uses the new size: if
                // getLeechSize then returns 3, Damage 5 deals 15.
                lc.increaseLeechAttackSize();
                pc.ModHealth(-SpellInstance.Damage * lc.getLeechSize());
                Caster.GetComponent<MobController>().ModHealth(SpellInstance.Healing);
                Instantiate(Resources.Load("Blood Pool"), c2d.transform.position, Quaternion.identity);
            }
        }
    }

    void resetEnemy()
    {
        Caster.GetComponent<EnemyController>().ResetSpeed();

        Caster.GetComponent<NavMeshAgent2D>().enabled = true;
        Caster.GetComponent<NavMeshAgent2D>().ChangePath();
    }
    
}
