/*
 * Heals the player from this pool while they stand in it, then uses up the pool. OnTriggerStay2D
 * first waits out delayHealTime. After that, every healIncrementDelayTime seconds it adds
 * hpIncrement health and spends one unit of hpWorth. When hpWorth runs out, it calls ExitBloodPool
 * on the pool's BloodPoolPhysics to undo the movement change, then destroys the effect and the
 * pool. Leaving resets both timers, so a returning player waits the full delay again.
 */
using UnityEngine;

public class BloodPoolHealing : MonoBehaviour
{
    public GameObject healingParticle;

    [SerializeField] float hpWorth;
    [SerializeField] float delayHealTime;
    [SerializeField] float healIncrementDelayTime;
    [SerializeField] float hpIncrement;

    float delayCount = 0f;
    float healIncrementDelayCount = 0f;
    bool healing;
    /// <summary>
    /// Healing effect parented to the player; it is destroyed on exit or when the pool empties.
    /// </summary>
    GameObject particle;

    void OnTriggerStay2D(Collider2D other)
    {
        if(other.GetComponent<PlayerController>())
        {
            if (delayCount > delayHealTime)
            {
                healing = true;
            }
            else
            {
                delayCount += Time.deltaTime;
            }

            // Ticks only while the player is below HPMax, so hpWorth is spent only on real
            // healing. For example, hpWorth 3 and hpIncrement 10 give three heals of 10.
            if (healing && hpWorth > 0)
            {
                PlayerController pc = other.GetComponent<PlayerController>();

                if (pc.HP < pc.HPMax)
                {
                    if (healIncrementDelayCount > healIncrementDelayTime)
                    {
                        if (particle == null)
                        {
                            Vector3 offset = new Vector3(0f, 25f, 0f);
                            // The scene-wide name check keeps a second pool from adding another
                            // effect while one already exists.
                            if (!GameObject.Find("HealingParticle(Clone)"))
                            {
                                particle = Instantiate(healingParticle, pc.transform.position - offset, pc.transform.rotation, pc.transform);
                            }
                        }

                        pc.ModHealth(hpIncrement, 0f);
                        hpWorth--;
                        healIncrementDelayCount = 0f;
                    }
                    else
                    {
                        healIncrementDelayCount += Time.deltaTime;
                    }

                    if (hpWorth <= 0)
                    {
                        gameObject.GetComponent<BloodPoolPhysics>().ExitBloodPool(other);
                        Destroy(particle);
                        Destroy(gameObject);
                    }
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Only the player leaving resets the heal delay.
        if (!other.GetComponent<PlayerController>()) return;
        healing = false;
        delayCount = 0f;
        healIncrementDelayCount = 0f;

        if (particle != null)
        {
            Destroy(particle);
            particle = null;
        }
    }
}
