/*
 * A slam hitbox placed under a mob. At start it reads the critical-hit level and whether the owner
 * is the player. On the first physics step in which it overlaps another mob, it deals Damage,
 * doubled or tripled in the critical phases, and then sets SlamDowned so it never hits again.
 * Setting CircleCheck removes its sprite.
 */
using UnityEngine;

public class SlamAttack : MonoBehaviour
{
    private MobController Owner;

    public int HpCost = 41;
    public int Damage = 50;

    private bool PlayerOwned;

    SpriteRenderer SR;

    /// <summary>
    /// Set after the first qualifying contact; while it is true, the slam deals no more damage.
    /// </summary>
    public bool SlamDowned;
    public bool SelfDamaged;
    public bool CircleCheck;

    private UnlocksManager unlocksManager;

    private bool CH_Phase_1;

    private bool CH_Phase_2;
    // Start is called before the first frame update
    void Start()
    {
        // The owner is the mob this slam sits under.
        Owner = GetComponentInParent<MobController>();

        unlocksManager = GameObject.FindObjectOfType<UnlocksManager>();
        if (unlocksManager.CHEnemies == 1)
        {
            CH_Phase_1 = true;
        }
        else if (unlocksManager.CHEnemies == 2)
        {
            CH_Phase_2 = true;
        }

        // PlayerOwned only decides which log messages are written; the damage is the same either
        // way.
        if (this.Owner.GetComponent<PlayerController>() != null)
        {
            PlayerOwned = true;
        }


        SR = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if(CircleCheck == true)
        {
            // Destroy here removes the SpriteRenderer component, not the GameObject.
            Destroy(SR);
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if(col.gameObject != Owner.gameObject)
        {
            if (SlamDowned == false)
            {
                // A WallAttack without a MobController takes no damage but still sets SlamDowned,
                // which uses up the slam.
                if (col.GetComponent<MobController>() == true || col.GetComponent<WallAttack>() == true)
                {
                    if (col.GetComponent<MobController>() == true)
                    {
                        if (PlayerOwned == false)
                        {
                            Debug.LogWarning("COL with mob");
                            if (CH_Phase_1)
                            {
                                Debug.LogWarning("CRIT PHASE 1");
                                // Damage 50 becomes 100 in phase 1 and 150 in phase 2. It is
                                // negated because GetHit adds it to HP.
                                col.GetComponent<MobController>().GetHit(-(Damage * 2));
                            }
                            else if (CH_Phase_2)
                            {
                                Debug.LogWarning("CRIT PHASE 2");
                                col.GetComponent<MobController>().GetHit(-(Damage * 3));
                            }
                            else
                            {
                                Debug.LogWarning("NO CRITICAL");
                                col.GetComponent<MobController>().GetHit(-Damage);
                            }
                        }
                        else
                        {
                            if (CH_Phase_1)
                            {
                                Debug.LogWarning("CRIT PHASE 1 Player");
                                col.GetComponent<MobController>().GetHit(-(Damage * 2));
                            }
                            else if (CH_Phase_2)
                            {
                                Debug.LogWarning("CRIT PHASE 2 Player");
                                col.GetComponent<MobController>().GetHit(-(Damage * 3));
                            }
                            else
                            {
                                Debug.LogWarning("NO CRITICAL Player");
                                col.GetComponent<MobController>().GetHit(-Damage);
                            }
                        }
                    }

                    // If several targets overlap, only the one whose OnTriggerStay2D runs first
                    // takes damage.
                    SlamDowned = true;

                }
            }
        }
    }

}
