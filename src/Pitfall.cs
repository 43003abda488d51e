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
            // Colliders with no MobController in their parents, such as spell hitboxes, are ignored.
            MobController mc = collision.GetComponentInParent<MobController>();
            if (!mc) return;
            mc.state = MobController.State.Falling;
            print(mc.state);

            LastActivation = Time.time;
        }
    }
}
