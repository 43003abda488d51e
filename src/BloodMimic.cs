/*
 * Turns an object into a blood-pool trap that slows what moves through it and, once the player
 * steps in, casts the "MimicAttack" spell from its own position and then removes itself. The
 * trigger callbacks split the work. Entry records each solid mob collider's object once and, for
 * the player, schedules the attack after 0.75 s and destruction after 2.25 s by method name. Stay
 * reapplies the slowdown on every physics step, and exit undoes it. The player is slowed through
 * Phys2DMovement, enemies and bosses through their NavMeshAgent2D speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodMimic : MonoBehaviour
{
    private List <GameObject> currentEnemies = new List<GameObject>();  // keep track of all enemies inside pool
    public float AccelerationMod;
    public float MaxSpeedMod;
    public float DecelerationMod;

    public NewSpellTable spellsTable;

    public Texture2D SpriteSheet;
    public Sprite[] Sprites;

    [HideInInspector]
    public SpriteRenderer sr;
    Sprite bloodSprite;

    private float spikeTimer;
    private float spikeTimerDestroy;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        // The renderer's sprite at Start, which Update restores whenever spikeTimer is not
        // positive.
        bloodSprite = sr.sprite;
    }

    // Update is called once per frame
    void Update()
    {
        if (spikeTimer > 0)
        {
            spikeTimer -= Time.deltaTime;
        }
        else
        {
            sr.sprite = bloodSprite;
        }

        // Zero or below means no countdown is running; the object is destroyed on the frame the
        // countdown crosses zero.
        if (spikeTimerDestroy > 0)
        {
            spikeTimerDestroy -= Time.deltaTime;
            if (spikeTimerDestroy <= 0)
            {
                Destroy(this.gameObject);
            }
        }
    }

    public void ActivateSpikes(float damage)
    {
        // Invoke finds methods by name string, so renaming UseAbility or DestroySelf stops these
        // calls without a compile error.
        Invoke("UseAbility", 0.75f);
        Invoke("DestroySelf", 2.25f);
        
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.GetComponent<MobController>())
        {
            // Each object is recorded once, so the player's re-entry or second collider does not
            // set off the attack again; the player is never removed from the list.
            if (!col.isTrigger && !currentEnemies.Contains(col.gameObject))
            {

                currentEnemies.Add(col.gameObject);
                if (col.GetComponent<PlayerController>())
                {
                    // The attack comes 0.75 s after entry, and the pool is destroyed 1.5 s after
                    // that.
                    Invoke("UseAbility", 0.75f);
                    Invoke("DestroySelf", 2.25f);
                }
            }
        }
    }

    void DestroySelf()
    {
        Destroy(this.gameObject);
    }

    void OnTriggerStay2D(Collider2D col)
    {
        // The player is matched here by object name, unlike the component check on entry, and its
        // physics modifiers are reapplied on every stay callback.
        if (col.gameObject.name == "Player")
        {

            Phys2DMovement p2d = col.gameObject.GetComponent<Phys2DMovement>();
            p2d.InBloodPool = true;
            p2d.ModPhysics(AccelerationMod, MaxSpeedMod, DecelerationMod);
        }
        else if(col.GetComponent<EnemyController>() || col.GetComponent<BossController>())
        {
            // Trigger colliders and objects carrying ChargeAttack keep their own speed.
            if (!col.isTrigger && !col.GetComponent<ChargeAttack>())
            {
                if (col.GetComponent<EnemyController>())
                {
                    // If the lowered speed would still exceed maxSpeed it snaps to maxSpeed,
                    // otherwise it drops by AccelerationMod while it stays at 10 or more, the trap
                    // pools' floor, e.g. 40 with mod 10 and max 20 gives 20, then 10 and stays.
                    if(col.GetComponent<NavMeshAgent2D>().speed - AccelerationMod > col.GetComponent<EnemyController>().maxSpeed)
                    {
                        col.GetComponent<NavMeshAgent2D>().speed = col.GetComponent<EnemyController>().maxSpeed;
                    }
                    else if (col.GetComponent<NavMeshAgent2D>().speed - AccelerationMod >= 10f)
                    {
                        col.GetComponent<NavMeshAgent2D>().speed -= AccelerationMod;
                    }
                }
                else
                {
                    // The same clamp as the enemy branch, bounded by the boss's maxSpeed instead.
                    if (col.GetComponent<NavMeshAgent2D>().speed - AccelerationMod > col.GetComponent<BossController>().maxSpeed)
                    {
                        col.GetComponent<NavMeshAgent2D>().speed = col.GetComponent<BossController>().maxSpeed;
                    }
                    else if (col.GetComponent<NavMeshAgent2D>().speed - AccelerationMod >= 10f)
                    {
                        col.GetComponent<NavMeshAgent2D>().speed -= AccelerationMod;
                    }
                }

            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.name == "Player")
        {
            Phys2DMovement p2d = col.gameObject.GetComponent<Phys2DMovement>();
            p2d.InBloodPool = false;
            p2d.ResetPhysics();
        }
        else if (col.GetComponent<EnemyController>() || col.GetComponent<BossController>())
        {
            // Uses the same filter as stay, so only objects that pass the stay filter get their
            // speed reset.
            if (!col.isTrigger && !col.GetComponent<ChargeAttack>())
            {
                if (col.GetComponent<EnemyController>())
                {
                    col.GetComponent<EnemyController>().ResetSpeed();
                }
                else if(col.GetComponent<BossController>())
                {
                    col.GetComponent<BossController>().ResetSpeed();
                }
                currentEnemies.Remove(col.gameObject);
            }
        }
    }

    /// <summary>
    /// Runs the exit handling for a given collider from outside the physics callbacks.
    /// </summary>
    public void ExitBloodPool(Collider2D col)
    {
        OnTriggerExit2D(col);
    }

    public void UseAbility()
    {
        // Casts the table entry keyed "MimicAttack" with this object's transform and current
        // position.
        spellsTable["MimicAttack"].Use(transform, transform.position);
    }

    protected void OnValidate()
    {

    }
}
