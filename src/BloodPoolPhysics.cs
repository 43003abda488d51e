/*
 * Changes how the player and enemies move inside a blood pool, and can turn the pool into a spike
 * attack. While the player stays inside, their Phys2DMovement gets the three mods; on exit it is
 * reset. Solid enemy and boss colliders are listed in currentEnemies, and their NavMeshAgent2D
 * speed is adjusted unless they have a ChargeAttack. ActivateSpikes schedules the attack spell,
 * the linked rock's break and the pool's removal on timers. Update restores the stored blood
 * sprite once spikeTimer runs out and destroys the pool when spikeTimerDestroy reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodPoolPhysics : MonoBehaviour
{
    // List of all the gameobjects whose physics changed ideally this would just be (this pool - NumberOfTimesBloodWasAbsorbed
    // but since I hard coded the blood visual I had to change it.
    private List<GameObject> currentEnemies = new List<GameObject>();
   
    public float AccelerationMod;
    public float MaxSpeedMod;
    public float DecelerationMod;
    public NewSpellTable spellsTable;
    public UnityEngine.Texture2D SpriteSheet;
    public UnityEngine.Sprite[] Sprites;
    public bool TrapPool = false;

    [HideInInspector] public UnityEngine.SpriteRenderer sr;
    public RockCracker Rock;
    
    Sprite bloodSprite;

    private float spikeTimer = 0f;
    private float spikeTimerDestroy = 0f;


    public bool BossPool = false;

    private void Start()
    {
        // Whatever the inspector holds, the pool starts in normal mode; trap behaviour needs
        // TrapPool set true after Start.
        this.TrapPool = false;
        sr = GetComponent<SpriteRenderer>();
        // Stored so Update can put the blood sprite back once spikeTimer is no longer positive.
        bloodSprite = sr.sprite;
    }

    private void Update()
    {
        if (spikeTimer > 0)
        {
            spikeTimer -= Time.deltaTime;
        }
        else
        {
            // Runs every frame while the timer is not positive, so a swapped sprite lasts only as
            // long as spikeTimer.
            sr.sprite = bloodSprite;
        }

        if (spikeTimerDestroy > 0)
        {
            spikeTimerDestroy -= Time.deltaTime;
            // Only the frame that crosses zero destroys the pool; a timer left at 0 is never
            // counted down.
            if (spikeTimerDestroy <= 0)
            {
                Destroy(gameObject);
            }
        }

    }

    /// <summary>
    /// Timeline: the attack spell at 0.75 s, the rock break at 2 s and removal at 2.25 s. The
    /// Invoke strings must match the method names exactly.
    /// </summary>
    public void ActivateSpikes(float damage)
    {
        // Watch the spike animation just a tad first.
        Invoke("UseAbility", 0.75f);
        Invoke("Break", 2f);
        Invoke("DestroySelf", 2.25f);
    }

    void Break()
    {
        Rock?.Break();
    }

    void DestroySelf()
    {
        Destroy(gameObject);
    }

    public void UseAbility()
    {
        // The pool is the caster and has no PlayerController, so NewSpellBase.TryUse charges no
        // blood and Use sets no state; the aim point is 0.1 units left of the pool.
        spellsTable["PoolAttack"].Use(transform, (Vector2)transform.position + new Vector2(-.1f, 0));
    }

    private void ActivateSpikesVisual()
    {
        SimpleAnimator sa = new GameObject("Spell Animator").AddComponent<SimpleAnimator>();
        sa.GetComponent<SpriteRenderer>().sortingLayerName = "Player";
        sa.Play(Sprites, gameObject.transform.position, Vector3.zero, null, 1);

        // Update counts these down: the blood sprite is restored after 0.25 s and the pool object
        // is destroyed after 0.5 s.
        spikeTimer = .25f;
        spikeTimerDestroy = 0.5f;

    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Only non-trigger colliders are added, so an enemy's trigger areas are not listed.
        if (col.GetComponent<EnemyController>() && !col.isTrigger)
        {
            currentEnemies.Add(col.gameObject);
        }
        else if(col.GetComponent<BossController>() && !col.isTrigger)
        {
            currentEnemies.Add(col.gameObject);
        }
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        // The player is matched by object name, so the player object must be named exactly
        // "Player".
        if (col.gameObject.name == "Player")
        {
            Phys2DMovement pm = col.gameObject.GetComponent<Phys2DMovement>();
            pm.InBloodPool = true;
            pm.ModPhysics(AccelerationMod, MaxSpeedMod, DecelerationMod);
        }
        else if (col.GetComponent<EnemyController>() && !col.isTrigger || col.GetComponent<BossController>() && !col.isTrigger)
        {
            if (!col.GetComponent<ChargeAttack>())
            {
                if (this.TrapPool == true)
                {

                    // Trap mode adds DecelerationMod to the agent speed every frame but keeps it
                    // at 10 or more. For example, speed 15 with mod -3 gives 12; speed 12 with mod
                    // -3 would be 9, so it is set to 10.
                    if (col.GetComponent<NavMeshAgent2D>().speed + DecelerationMod >= 10f)
                    {
                        col.GetComponent<NavMeshAgent2D>().speed += DecelerationMod;
                    }
                    else
                    {
                        col.GetComponent<NavMeshAgent2D>().speed = 10f;
                    }
                }
                else
                {
                    if (col.GetComponent<EnemyController>())
                    {
                        // Normal mode lowers speed to maxSpeed only when speed minus
                        // AccelerationMod exceeds it. For example, with maxSpeed 5 and mod 2,
                        // speed 8 gives 6 > 5 and is set to 5; speed 6 gives 4 and is kept.
                        if (col.GetComponent<NavMeshAgent2D>().speed - AccelerationMod > col.GetComponent<EnemyController>().maxSpeed)
                        {
                            col.GetComponent<NavMeshAgent2D>().speed = col.GetComponent<EnemyController>().maxSpeed;
                        }
                    }
                    else if (col.GetComponent<BossController>())
                    {
                        if (col.GetComponent<NavMeshAgent2D>().speed - AccelerationMod > col.GetComponent<BossController>().maxSpeed)
                        {
                            col.GetComponent<NavMeshAgent2D>().speed = col.GetComponent<BossController>().maxSpeed;
                        }
                    }
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.name == "Player")
        {
            Phys2DMovement pm = col.gameObject.GetComponent<Phys2DMovement>();
            pm.InBloodPool = false;
            pm.ResetPhysics();
        }
        else if(col.GetComponent<EnemyController>() && !col.isTrigger || col.GetComponent<BossController>() && !col.isTrigger)
        {
            if (!col.GetComponent<ChargeAttack>())
            {
                if (col.GetComponent<EnemyController>())
                {
                    col.GetComponent<EnemyController>().ResetSpeed();
                }
                else if (col.GetComponent<BossController>())
                {
                    col.GetComponent<BossController>().ResetSpeed();
                }

                // List.Remove leaves the list unchanged when the object was never added.
                currentEnemies.Remove(col.gameObject);
            }
        }  
    }

    /// <summary>
    /// Lets another component run the exit reset for a collider itself; BloodPoolHealing does this
    /// just before destroying the pool.
    /// </summary>
    public void ExitBloodPool(Collider2D col)
    {
        OnTriggerExit2D(col);
    }

    protected void OnValidate()
    {

    }
}
