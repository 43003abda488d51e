/*
 * An enemy that multiplies its navigation speed while the player is present and uses its ability
 * within distanceAway. It grows through three sizes as its attack count reaches set thresholds,
 * swapping the Animator controller each time. Its facing comes from the agent's velocity, or from
 * the last spell direction while the agent is disabled, and it keeps the previous facing when that
 * is zero.
 */
using UnityEngine;

public class LeechController : EnemyController {
    public int speedIncrease = 2;
    private Vector2 SpellDir;
    private float distance = 150;
    private Vector2 _lastVector;
    private int leechSize = 1;

    public int leechMdCount;
    public int leechLgCount;

    public RuntimeAnimatorController leechMdAnimator;
    public RuntimeAnimatorController leechLgAnimator;

    private int leechAttackCount;

    public override void PlayerEnter() {
        // Multiplying on enter and dividing on leave restores the speed when each enter is paired
        // with one leave. With speedIncrease 2, a speed of 3 becomes 6 and then 3 again.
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

    public void SpellDirection(Vector2 dir) {
        SpellDir = dir;
    }

    public override Vector2 GetFacingVector() {
        Vector2 result;

        // While the agent is disabled, the direction passed to SpellDirection is used instead of
        // velocity.
        result = this.navi.enabled ? this.navi.velocity : this.SpellDir;

        result.Normalize();

        // Normalizing a zero vector leaves it zero, so a standing leech keeps facing its last
        // nonzero direction.
        if(result == Vector2.zero) {
            result = this._lastVector;
        } else {
            this._lastVector = result;
        }

        return result;
    }

    public void increaseLeechAttackSize() {
        leechAttackCount = leechAttackCount + 1;

        // Sizes change only on the exact counts. With leechMdCount 3 and leechLgCount 6, the third
        // attack gives size 2 and the sixth gives size 3.
        if(leechAttackCount == leechMdCount 
            || leechAttackCount == leechLgCount) {
            increaseLeechSize();
        }
    }

    public void increaseLeechSize() {
        Animator anim = this.gameObject.GetComponent<Animator>();

        if(leechAttackCount == leechMdCount) {
            this.gameObject.GetComponent<Animator>().runtimeAnimatorController = leechMdAnimator;
            this.leechSize = 2;
        } else if (leechAttackCount == leechLgCount) {
            this.gameObject.GetComponent<Animator>().runtimeAnimatorController = leechLgAnimator;
            this.leechSize = 3;
        }

        // After the controller swap, the current facing is written back as the Rotation parameter
        // before ResetAnim.
        anim.SetFloat("Rotation", this.gameObject.GetComponent<AnimatorControllerBasic>().GetDegrees(this.GetFacingVector()));
        this.gameObject.GetComponent<AnimatorControllerBasic>().ResetAnim(anim);
    }

    public int getLeechSize() {
        return leechSize;
    }
}
