/*
 * Holds victims in place for a set time, then leaves a blood pool at a given position and frees
 * them. castHandPool must run before Start, because Start reads Victims and Caster. Start changes
 * player physics through Phys2DMovement and stops enemy agents by zeroing their speed. Update
 * counts timeLeft down, then spawns the pool, restores speeds and destroys its own object; if
 * castHandPool was never called, this happens on the first Update.
 */
using UnityEngine;

public class BossHandPool : MonoBehaviour
{
    private float timeStuck = 2f;
    private bool casted = false;
    private float timeLeft;
    private MobController Caster;
    private Collider2D[] Victims;
    private Vector2 Position;
    public void castHandPool(MobController caster, Collider2D[] victims, Vector2 position)
    {
        casted = true;
        timeLeft = timeStuck;
        Caster = caster;
        Victims = victims;
        Position = position;
    }

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < Victims.Length; i++)
        {
            // The caster's own collider is among the victims it may hit, so it is left free.
            if (Victims[i].transform != Caster.transform)
            {
                MobController mobController = Victims[i].GetComponent<MobController>();
                if (mobController)
                {
                    if (mobController.GetComponent<PlayerController>())
                    {
                        mobController.GetComponent<Phys2DMovement>().ModPhysics(1000, -100000000000, 1000);
                        // continue keeps a mob that has both controllers from also being handled
                        // as an enemy.
                        continue;
                    }
                    if(mobController.GetComponent<EnemyController>())
                    {
                        mobController.GetComponent<NavMeshAgent2D>().speed = 0;
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Example: timeStuck of 2 at 60 fps takes about 120 frames before the code below runs.
        if (casted && timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            return;
        }

        GameObject.Instantiate(Resources.Load("Blood Pool", typeof(GameObject)) as GameObject).transform.position = Position;

        // Speeds must be restored before Destroy, since nothing else holds the victim list
        // afterwards.
        ResetSpeeds();
        timeLeft = timeStuck;
        casted = false;
        Destroy(this.gameObject);
    }

    void ResetSpeeds()
    {
            for (int i = 0; i <  Victims.Length; i++)
            {
                // Victims may be destroyed during the hold, so null entries are skipped here.
                if(Victims[i] != null)
                {
                    MobController mobController = Victims[i].GetComponent<MobController>();
                    if (mobController)
                    {
                        if (mobController.GetComponent<PlayerController>())
                        {
                            mobController.GetComponent<Phys2DMovement>().ResetPhysics();
                            continue;
                        }
                            if (mobController.GetComponent<EnemyController>())
                        {
                            mobController.GetComponent<EnemyController>().ResetSpeed();
                        }
                    }
                }   
            }
    }
}
