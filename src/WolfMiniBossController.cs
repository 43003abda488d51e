/*
 * A mini-boss with the same speed-up and close-range ability as the other enemies. It also casts
 * its wall spell toward the player when another enemy or a pitfall lies between them. On death it
 * spawns and activates its spell pickup, enables the scene's AquireSpell object, and then runs the
 * base death.
 */
using UnityEngine;
using System.Linq;
using System;

public class WolfMiniBossController : EnemyController {
    public int WallRange;
    public int speedIncrease = 2;

    [SerializeField]
    private GameObject BossSpell;

    public override void PlayerEnter() {
        this.navi.speed *= speedIncrease;
    }

    public override void ReactToPlayer() {
        if(this.player && ShouldUseWall()) {
            // The two checks are independent, so one call can cast the wall spell and use the
            // ability together.
            spellsTable["WallSpell"].Use(this.transform, this.player.transform.position);
        }

        if(this.player && CloserThan(this.player.transform.position, distanceAway)) {
            UseAbility(this.player.GetComponent<MobController>());
        }
    }

    public override void Die() {
        // The spawned copy is activated explicitly, and base.Die runs afterwards so the death
        // sounds still play.
        Instantiate(BossSpell, this.transform.position, Quaternion.Euler(0, 0, 0)).SetActive(true);
        FindObjectOfType<AquireSpell>().gameObject.SetActive(true);

        base.Die();
    }

    public override void PlayerLeft() {
        this.navi.speed /= speedIncrease;
    }

    /// <summary>
    /// True when the ray toward the player hits the player and another enemy or a pitfall is also
    /// hit closer than the player.
    /// </summary>
    private bool ShouldUseWall() {
        // RaycastAll only reaches WallRange, so a player farther away is never among the hits and
        // no wall is cast.
        Collider2D[] hits = Array.ConvertAll(
                                Physics2D.RaycastAll(this.transform.position,
                                    (this.player.transform.position - this.transform.position),
                                    WallRange),
                          rh2d => rh2d.collider);

        if(hits.Contains(this.player.GetComponent<Collider2D>())) {
            // Straight-line distance in x and y; positions 3 and 4 apart give 5.
            double dist = Math.Sqrt(Math.Pow(this.transform.position.x - this.player.transform.position.x, 2) 
                        + Math.Pow(this.transform.position.y - this.player.transform.position.y, 2));

            foreach(Collider2D hit in hits) {
                // The wolf's own collider is skipped, and only enemies or pitfalls count.
                if(hit.gameObject != this.gameObject && (hit.gameObject.GetComponent<EnemyController>() || hit.gameObject.GetComponent<Pitfall>())) 
                    if(this.CloserThan(hit.transform.position, (float) dist)) {
                        return true;
                    }
            }
        }

        return false;
    }
}
