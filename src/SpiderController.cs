/*
 * An enemy that multiplies its navigation speed by speedIncrease on PlayerEnter, divides it back
 * on PlayerLeft, and uses its ability once the player is within distanceAway.
 */
using UnityEngine;

public class SpiderController : EnemyController {
    public int speedIncrease = 2;

    public override void PlayerEnter() {
        this.navi.speed *= speedIncrease;
    }

    public override void ReactToPlayer() {
        if(this.player && CloserThan(this.player.transform.position, distanceAway)) {
            UseAbility(this.player.GetComponent<MobController>());
        }
    }

    public override void PlayerLeft() {
        this.navi.speed /= speedIncrease;
    }

}
