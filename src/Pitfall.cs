using UnityEngine;

public class Pitfall : MonoBehaviour
{
    /// <summary>
    /// Static, so all pits share one 5-second cooldown.
    /// </summary>
    static float LastActivation;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(LastActivation + 5f < Time.time)
        {
            // Throws if the collider has no MobController in its parents.
            MobController mc = collision.GetComponentInParent<MobController>();
            mc.state = MobController.State.Falling;
            print(mc.state);

            LastActivation = Time.time;
        }
    }
}
