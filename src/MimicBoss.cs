/*
 * A boss that splits on death. At size 3 or 2 it brings in two prepared Split objects at its
 * position. At size 1, the last remaining mimic spawns the spell pickup and flags the victory.
 * While alive it drops blood pools whenever none is underfoot and queues them. On a fixed interval
 * it sets them off one by one. It moves by a route type: chasing the player, walking a copied room
 * route forward or backward, or taking random route points. Touching mimics settle route clashes
 * by the order in which they entered the room.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
public class MimicBoss : BossController {
    private System.Random rnd = new System.Random();
    public int SecondsPerExplosion = 5;
    public int PassiveHurtInterval = 1;
    public int TouchDamage = 20;
    /// <summary>
    /// Order in which this mimic entered a room's SpawningController; when two mimics separate,
    /// only the lower-priority one reacts.
    /// </summary>
    public int priority;

    public GameObject Split;
    public GameObject Split2;

    /// <summary>
    /// Route type: 0 chases the player, 1 walks forward through routePoints, 2 walks backward, and
    /// 3 takes random points from the list.
    /// </summary>
    public int route;

    public int size;

    private AnimatorControllerBasic AnimControl;
    private string currentDirection;
    public Transform currentPoint;
    public int currentRouteIndex;
    private Queue<BloodPoolPhysics> pools;

    public List<Transform> routePoints;
    /// <summary>
    /// Number of blood pools this mimic overlaps; a new pool is dropped only while it is zero.
    /// </summary>
    public int touchingBloodPools;

    private SpawningController roomManager;
    [SerializeField]
    private GameObject BossSpell;
    bool Hurting;
    public override void Die() {
        this.state = State.Dead;

        // Only a size-1 death can end the fight; larger mimics hand over to their two splits.
        if(this.size == 3 || this.size == 2) {
            Split.transform.position = this.transform.position;
            Split2.transform.position = this.transform.position;

            Split.SetActive(true);
            Split2.SetActive(true);
        } else if(this.size == 1) {
            Debug.Log(FindObjectsOfType<MimicBoss>().Length);
            
            // FindObjectsOfType only finds active objects and still counts this one, so a count of
            // 1 or less means no other mimic is left.
            if(FindObjectsOfType<MimicBoss>().Length <= 1) {
                Debug.Log("All Mimics are gone");
                
                Instantiate(BossSpell, this.transform.position, Quaternion.Euler(0,0,0));
                FindObjectOfType<AquireSpell>().gameObject.SetActive(true);
			    // enables the end of fight features
                this.GetComponent<BossVictoryManager>().BossDefeated = true;
            }
        }

        GameObject blood = Instantiate(Resources.Load("Blood Pool") as GameObject);

        blood.transform.position = this.transform.position;
    }


    protected override void Start() {
        base.Start();

        BossSpell = FindObjectOfType<AquireSpell>().gameObject;
    }
    protected override void Awake() {
        // Layer 15 holds the mimics, and the call turns off collisions between layers 14 and 15
        // for the whole scene, not just this object.
        this.gameObject.layer = 15;

        Physics2D.IgnoreLayerCollision(14,15);

        this.player = FindObjectOfType<PlayerController>()?.gameObject;
        // Next(4) picks a starting route type from 0 to 3.
        this.route = rnd.Next(4);
        this.priority = 0;
        this.pools = new Queue<BloodPoolPhysics>();
        this.navi = this.GetComponent<NavMeshAgent2D>();
        this.speedOG = this.navi.speed;
        this.accelerationOG = this.navi.acceleration;

        this.AnimControl = this.GetComponent<AnimatorControllerBasic>();
        this.currentDirection = "SR";
        this.colUpdater = this.gameObject.AddComponent<ColliderUpdater>();
        this.colUpdater.Refresh();
        // The first DominoEffect runs one interval after Awake and then repeats every
        // SecondsPerExplosion seconds.
        InvokeRepeating("DominoEffect", this.SecondsPerExplosion, this.SecondsPerExplosion);

        this.GetRoute();
    }

    void FixedUpdate() {
        this.GetComponent<PolygonCollider2D>().isTrigger = true;

        this.colUpdater.Refresh();

        if(!this.AnimControl.IsNull()
            && !this.currentDirection.Equals(this.AnimControl.GetDirection())
            ) {
            this.currentDirection = this.AnimControl.GetDirection();
        }

        // Dropping a pool only while none is underfoot keeps pools from piling up on every physics
        // step. Each pool is queued for DominoEffect and marked as the boss's.
        if(this.touchingBloodPools < 1) {
            GameObject blood = Instantiate(Resources.Load("Blood Pool") as GameObject,
                this.transform.position, Quaternion.identity);

            this.pools.Enqueue(blood.GetComponent<BloodPoolPhysics>());
            blood.GetComponent<BloodPoolPhysics>().BossPool = true;
        }

        // A new point is chosen when none is set or when the current one is within distanceAway.
        if(this.currentPoint == null || CloserThan(this.currentPoint.position, distanceAway)) {
            this.GetRoute();
        }

        // If no point was found, the mimic targets its own transform, so its destination is
        // wherever it stands.
        if(this.currentPoint == null) {
            this.currentPoint = this.transform;
        }

        this.navi.destination = this.currentPoint.position;
    }

    private void GetRoute() {
        switch(route) {
            case 0:
                if(this.player == null) {
                    this.player = FindObjectOfType<PlayerController>()?.gameObject;
                }

                if(this.player == null) {
                    // With no player in the scene, the route moves on to type 1 for later calls,
                    // and this call leaves currentPoint as it was.
                    this.route++;
                    return;
                }

                this.currentPoint = this.player.transform;

                break;
            case 1: case 2:
                this.GetNextPoint();

                break;
            case 3:
                if(this.routePoints != null) {
                    if(this.routePoints.Count < 1) {
                        if(this.roomManager != null) {
                            this.GetManagerRoute();
                        }
                    } else {
                        int index;

                        // Points taken from the list are removed, and the point being left is
                        // appended only after the index is drawn. This means it cannot be picked
                        // straight back. With 4 points left, the index is 0 to 2, and the old
                        // point goes to index 4.
                        if(this.currentPoint == null) {
                            index = rnd.Next(this.routePoints.Count);
                        } else {
                            index = rnd.Next(this.routePoints.Count - 1);
                            this.routePoints.Add(this.currentPoint);
                        }

                        this.currentPoint = this.routePoints[index];
                        this.routePoints.RemoveAt(index);
                    }
                }

                break;
            default:
                Debug.LogWarning("Fell into default");
                break;
        }
    }

    private void Swap(MimicBoss other) {
        // Exchanges route types with the other mimic, so both change at once.
        int holder = other.route;

        other.route = this.route;

        this.route = holder;
    }

    private void DominoEffect() {
        // Pools are exploded half a second apart in queue order; each ExplodeFirst call dequeues
        // one. A chain still running is rescheduled, so no more calls are pending than pools.
        CancelInvoke("ExplodeFirst");
        for(int i = 0; i < this.pools.Count; i++) {
            Invoke("ExplodeFirst", i * 0.5f);
        }
    }

    public void OnCollisionEnter2D(Collision2D collision) {
        
        if(collision.gameObject.GetComponent<WallAttack>()) {
            // A WallAttack contact stops pathing; leaving the wall turns it back on 0.1 s later.
            this.navi.enabled = false;
        }
    }

    public void HurtPlayer() {
        this.player.GetComponent<PlayerController>().GetHit(-this.TouchDamage);
    }

    public void OnCollisionStay2D(Collision2D collision) {

    }

    public void OnCollisionExit2D(Collision2D collision) {
        if(collision.gameObject.GetComponent<WallAttack>()
            || collision.gameObject.GetComponent<EnemyController>()) {
            // Contact with a wall or another enemy re-enables navigation after 0.1 s, and
            // EnableNav then asks the agent for a new path.
            Invoke("EnableNav", 0.1f);
        }

        MimicBoss otherBoss = collision.gameObject.GetComponent<MimicBoss>();

        // Only the lower-priority mimic reacts, so a touching pair changes routes once. On the
        // same route it moves to the next type; otherwise the two swap.
        if(otherBoss != null && otherBoss.priority > this.priority) {
            if(otherBoss.route == this.route) {
                this.ChangeRouteType();
            } else {
                this.Swap(otherBoss);
            }
        }
    }

    private void ChangeRouteType() {

        // Cycles the type 0, 1, 2, 3 and back to 0.
        if(route + 1 > 3) {
            route = 0;
        } else {
            route++;
        }
    }

    public void EnableNav() {
        this.navi.enabled = true;
        this.navi.ChangePath();
    }

    private void ExplodeFirst() {
        BloodPoolPhysics blood = this.pools.Dequeue();

        // The pool is dequeued here, so this boss no longer tracks it. Its UseAbility is scheduled
        // with no delay, and it is removed 1.5 s later.
        blood.Invoke("UseAbility", 0);
        blood.Invoke("DestroySelf", 1.5f);
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if(collision.GetComponent<BloodPoolPhysics>()) {
            this.touchingBloodPools++;
        }

        if(collision.GetComponent<SpawningController>()) {
            this.roomManager = collision.gameObject.GetComponent<SpawningController>();

            // The manager's index is shared, so each mimic entering the room gets a higher
            // priority than those before it.
            this.priority = ++this.roomManager.index;

            this.GetManagerRoute();
        }
    }

    private void GetManagerRoute() {
        // The route is copied, so removals made by route 3 leave the manager's list unchanged; the
        // starting index is random.
        this.routePoints = new List<Transform>(this.roomManager.randomGeneralRoute);

        this.currentRouteIndex = this.rnd.Next(this.routePoints.Count);
    }

    private void OnTriggerStay2D(Collider2D collision) {
        if(collision.GetComponent<PlayerController>()) {
            // OnTriggerStay2D fires every physics step, so Hurting stops it from starting a second
            // repeating HurtPlayer. The first hit lands at once.
            if (!Hurting)
            {
                Hurting = true;
                InvokeRepeating("HurtPlayer", 0, this.PassiveHurtInterval);
            }

            // Pushes the player straight away from the mimic with a force of 10000 on each physics
            // step of overlap.
            collision.gameObject.GetComponent<Rigidbody2D>().AddForce(
                (Vector2) ((collision.gameObject.transform.position - this.transform.position ).normalized * 10000) );
        }

    }

    void OnTriggerExit2D(Collider2D collision) {
        if(collision.gameObject.GetComponent<PlayerController>()) {
            CancelInvoke("HurtPlayer");
            Hurting = false;
        }

        if(collision.GetComponent<BloodPoolPhysics>()) {
            this.touchingBloodPools--;
        }

        if(collision.GetComponent<SpawningController>()) {
            this.roomManager = null;

            // Leaving the room drops the manager but keeps routePoints, so the walking routes go
            // on over the copied list.
            this.currentRouteIndex = 0;
        }
    }

    private void GetNextPoint() {
        if(this.routePoints != null) {
            if(this.routePoints.Count > 0) {

                if(this.size != 3) {
                    Debug.LogWarning("not null");
                }
                if(this.route == 1) {
                    Debug.LogWarning("route1");

                    // Route 1 wraps from the last index to 0 and route 2 from 0 to the last. With
                    // 5 points, route 2 goes from 0 to 4.
                    if(currentRouteIndex + 1 >= routePoints.Count) {
                        this.currentRouteIndex = 0;
                    } else {
                        this.currentRouteIndex++;
                    }

                } else if(this.route == 2) {
                    Debug.LogWarning("route2");

                    if(currentRouteIndex - 1 < 0) {
                        this.currentRouteIndex = this.routePoints.Count - 1;
                    } else {
                        this.currentRouteIndex--;
                    }
                }

                this.currentPoint = this.routePoints[this.currentRouteIndex];
            } else if(this.roomManager != null) {
                this.GetManagerRoute();
            }
        }
    }
}
