/*
 * Runs a regular enemy. Each physics tick it chases or flees the player it has noticed, or else
 * patrols a shuffled copy of its room's route points. While the player stays inside its trigger,
 * it fires ReactToPlayer on a timer. The sight collider widens on spotting the player and narrows
 * on losing them. Room triggers add the enemy to a SpawningController tally, which Die and leaving
 * the room decrement. PlayerEnter, ReactToPlayer and PlayerLeft throw here, so an enemy that meets
 * the player needs a subclass overriding them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnemyController : MobController
{

    public int maxSpeed = 100;
    public int HealthBarOffset = 100;
    public bool ShowHealthBar;
    public int AreaOfAwareness = 2;
    public int AwarenessModifier = 2;
    public float attackDuration = 1;
    public Vector3 FarAway;
    protected bool run;
    public float reactionTime = .5f;
    /// <summary>
    /// Cached in Awake for ResetSpeed.
    /// </summary>
    private float speedOG;
    private float accelerationOG;
    public bool MiniBoss;
    public bool Boss { get; set; }
    private CircleCollider2D sight;
    public string spellName;

    public NewSpellTable spellsTable;


    public GameObject player;

    public List<Vector3> routePoints;


    public int currentPoint;
    private Vector2 _lastVector;
    public float distanceAway;


    public NavMeshAgent2D navi;

    public float vialDropPercentage = 0.4f;

    public bool ability;
    public bool isAttacking;
    public SpawningController roomManager;

    public void ResetSpeed()
    {
        navi.speed = speedOG;
        navi.acceleration = accelerationOG;

    }
    protected override void Awake()
    {
        navi = GetComponent<NavMeshAgent2D>();
        sight = GetComponent<CircleCollider2D>();
        speedOG = navi.speed;
        accelerationOG = navi.acceleration;
        // Turns the drop chance into a threshold: 0.4 becomes 0.6. Die drops a vial when
        // Random.value exceeds it, in about 40 percent of deaths.
        vialDropPercentage = 1 - vialDropPercentage;
    }

    public override void Die()
    {
        base.Die();
        state = MobController.State.Dead;
        if (UnityEngine.Random.value > vialDropPercentage)
        {
            Instantiate(Resources.Load("Vial Pickup") as GameObject).transform.position = transform.position;
        }
        Instantiate(Resources.Load("Blood Pool") as GameObject).transform.position = transform.position;

        if (roomManager != null)
        {
            roomManager.decrimentTally();
        }

    }


    private void FixedUpdate()
    {
        if (MiniBoss)
        {
            gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 0, 0, 0.5f);
        }
        if (state != State.Dead)
        {
            // Caps the agent speed at maxSpeed every tick.
            if (navi.speed > maxSpeed)
            {
                navi.speed = maxSpeed;
            }
            // The circle collider acts as sight; its radius follows AreaOfAwareness, which the
            // trigger handlers scale.
            sight.radius = AreaOfAwareness;
            if (navi.enabled)
            {
                Vector3 curDestination;
                // A noticed player is chased, or with run set the enemy heads to FarAway. Mini
                // bosses keep patrolling.
                if (player != null && !MiniBoss)
                {
                    if (run)
                    {
                        curDestination = FarAway;
                    }
                    else { curDestination = player.transform.position; }
                }
                else
                {

                    // A room-less enemy gets its own position as its only route point, so it stays
                    // put instead of indexing an empty list.
                    if (routePoints.Count == 0)
                    {
                        routePoints.Add(transform.position);
                    }
                    // Within distanceAway of the current point, it moves on, wrapping to the first
                    // point after the last.
                    if (CloserThan(routePoints[currentPoint], distanceAway))
                    {
                        currentPoint++;
                        if (currentPoint == routePoints.Count)
                        {
                            currentPoint = 0;
                        }
                    }
                    curDestination = routePoints[currentPoint];
                }
                navi.destination = curDestination;
            }

            // One reaction is scheduled after reactionTime; isAttacking blocks another until
            // attackDuration has passed.
            if (ability && !isAttacking)
            {
                Invoke("ReactToPlayer", reactionTime);
                isAttacking = true;
                Invoke("IsNotAttacking", attackDuration);
            }
        }
        else
        {
            // A dead enemy is pinned to its own spot.
            navi.SetDestination(gameObject.transform.position);
        }

    }

    void IsNotAttacking()
    {
        isAttacking = false;
    }

    protected bool CloserThan(Vector3 destination, float dist)
    {


        // Squared planar distance against dist squared, ignoring z; exactly equal counts as not
        // closer.
        return Math.Pow(transform.position.x - destination.x, 2) +
            Math.Pow(transform.position.y - destination.y, 2) <
            dist * dist;
    }

    public override Vector2 GetMovementVector()
    {
        return Vector2.zero;
    }

    public override Vector2 GetFacingVector()
    {
        Vector2 move = navi.velocity;
        move.Normalize();
        // Standing still keeps the previous nonzero facing.
        if (move == Vector2.zero) { move = _lastVector; }
        else _lastVector = move;
        return move;
    }

    public void UseAbility(MobController target)
    {
        // Uses the default spell named by spellName; the next overload takes the name explicitly.
        spellsTable[spellName].Use(transform, target.transform.position);
    }

    public void UseAbility(MobController target, string abilityName)
    {

        spellsTable[abilityName].Use(transform, target.transform.position);

    }


    public virtual void PlayerEnter()
    {
        throw new NotImplementedException("Behavior not overridden in derived class.");
    }

    public virtual void ReactToPlayer()
    {
        throw new NotImplementedException("Behavior not overridden in derived class.");
    }

    public virtual void PlayerLeft()
    {
        throw new NotImplementedException("Behavior not overridden in derived class.");
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<WallAttack>())
        {
            // Hitting a WallAttack object switches the agent off; OnCollisionExit2D turns it back
            // on 0.1 seconds after any contact ends.
            navi.enabled = false;
        }
    }

    public void OnCollisionStay2D(Collision2D collision)
    {
    }

    public void OnCollisionExit2D(Collision2D collision)
    {

        Invoke("EnableNav", 0.1f);
        if (collision.gameObject.GetComponent<WallAttack>() || collision.gameObject.GetComponent<EnemyController>())
        {
            Invoke("EnableNav", 0.1f);

        }

    }

    public void EnableNav()
    {
        navi.enabled = true;
        // The agent recomputes its route after being switched back on.
        navi.ChangePath();
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.GetComponent<PlayerController>())
        {
            player = collider.gameObject;
            // With modifier 2, awareness goes from 2 to 4; OnTriggerExit2D divides it back.
            AreaOfAwareness *= AwarenessModifier;
            PlayerEnter();
            navi.stoppingDistance = distanceAway;
        }
        // The first SpawningController trigger met becomes the room: it bumps the room's tally and
        // builds the patrol route.
        if (roomManager == null)
        {
            if (collider.GetComponent<SpawningController>())
            {
                roomManager = collider.gameObject.GetComponent<SpawningController>();
                roomManager.incrementTally();
                CreateRoute();
            }
        }

    }

    private void CreateRoute()
    {

        if (roomManager != null)
        {
            routePoints = new List<Vector3>();
            currentPoint = 0;
            var tempList = new List<Vector3>();
            foreach (Transform point in roomManager.routePoints)
            {
                // Copies positions, so the route is fixed at this moment.
                tempList.Add(point.position);
            }
            // Random draw without replacement shuffles the points; an empty room leaves the route
            // empty.
            while (tempList.Count > 1)
            {
                int idx = UnityEngine.Random.Range(0, tempList.Count);
                routePoints.Add(tempList[idx]);
                tempList.RemoveAt(idx);
            }
            if (tempList.Count > 0) routePoints.Add(tempList[0]);
        }
    }

    public void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.GetComponent<PlayerController>())
        {
            // Stays true while the player is inside, so FixedUpdate keeps scheduling reactions.
            ability = true;
        }
        // Registers the room here too if OnTriggerEnter2D set none.
        if (roomManager == null)
        {
            Debug.LogWarning("RoomManager is null");
            if (collider.GetComponent<SpawningController>())
            {
                roomManager = collider.gameObject.GetComponent<SpawningController>();
                roomManager.incrementTally();
                CreateRoute();
            }
        }


    }

    public void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.GetComponent<PlayerController>())
        {
            // Losing the player notifies the subclass, stops reactions, narrows awareness and
            // resets the stopping distance to 1.
            PlayerLeft();
            player = null;
            ability = false;
            AreaOfAwareness /= AwarenessModifier;
            navi.stoppingDistance = 1;

        }
        // Leaving a room decrements its tally and clears it, so the next room trigger registers
        // afresh.
        if (collider.GetComponent<SpawningController>())
        {
            if (roomManager != null)
            {
                roomManager.decrimentTally();
            }
            roomManager = null;
        }

    }




    protected virtual void OnGUI()
    {
        // When enabled, draws a black 100-by-10 bar with a dark red overlay 100 times HP/HPMax
        // wide, centered and raised by HealthBarOffset.
        if (ShowHealthBar)
        {
            int guiSize = 100;

            Vector3 worldPosition = Controls.CamMain.WorldToScreenPoint(transform.position);
            worldPosition.x -= guiSize / 2;
            worldPosition.y = Screen.height - worldPosition.y - HealthBarOffset;


            GUI.DrawTexture(new Rect(worldPosition, new Vector2(guiSize, 10)), Texture2D.whiteTexture, ScaleMode.StretchToFill, true, 0, new Color(0f, 0f, 0f), 0f, 0f);
            GUI.DrawTexture(new Rect(worldPosition, new Vector2((guiSize) * (HP / HPMax), 10)), Texture2D.whiteTexture, ScaleMode.StretchToFill, true, 0, new Color(0.5f, 0f, 0f), 0f, 0f);
        }
    }










}
