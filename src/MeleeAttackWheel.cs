/*
 * A melee hitbox placed under a mob. At start it reads the critical-hit level from UnlocksManager
 * and checks whether its owner is the player. On trigger contact with any other mob, it deals
 * damage scaled from the owner's current HP, doubled or tripled in the critical phases.
 */
using UnityEngine;

public class MeleeAttackWheel : MonoBehaviour
{
    private MobController Owner;

    private UnlocksManager unlocksManager;

    private bool CH_Phase_1;
    private bool CH_Phase_2;

    private bool PlayerOwned;

    public float DamageMultiplier = 0.1f;
    // Start is called before the first frame update
    void Start()
    {
        Owner = GetComponentInParent<MobController>();

        unlocksManager = GameObject.FindObjectOfType<UnlocksManager>();
        // CHEnemies 1 selects the double-damage phase and 2 the triple-damage phase; any other
        // value leaves both off.
        if (unlocksManager.CHEnemies == 1)
        {
            CH_Phase_1 = true;
        }
        else if (unlocksManager.CHEnemies == 2)
        {
            CH_Phase_2 = true;
        }

        // PlayerOwned only decides which log messages are written below; the damage is computed
        // the same way in both branches.
        if (this.Owner.gameObject.GetComponent<PlayerController>() != null)
        {
            PlayerOwned = true;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // The owner never hits itself. A collider with a WallAttack but no MobController passes
        // the outer check yet takes no damage.
        if (col.gameObject != Owner.gameObject)
        {
            if (col.GetComponent<MobController>() == true || col.GetComponent<WallAttack>() == true)
            {
                if (PlayerOwned == false)
                {
                    if (col.GetComponent<MobController>() == true)
                    {
                        Debug.LogWarning("COL with mob");
                        if (CH_Phase_1)
                        {
                            Debug.LogWarning("CRIT PHASE 1");
                            col.GetComponent<MobController>().GetHit(-(Owner.HP * (DamageMultiplier * 2.0f)));
                        }
                        else if (CH_Phase_2)
                        {
                            Debug.LogWarning("CRIT PHASE 2");
                            col.GetComponent<MobController>().GetHit(-(Owner.HP * (DamageMultiplier * 3.0f)));
                        }
                        else
                        {
                            Debug.LogWarning("NO CRITICAL");
                            // Damage scales with the owner's current HP, not the target's. An
                            // owner at 80 HP with multiplier 0.1 deals 8, or 16 and 24 in the
                            // critical phases. The value is negated because GetHit adds it to HP.
                            col.GetComponent<MobController>().GetHit(-(Owner.HP * DamageMultiplier));
                        }
                    }
                }
                
                else
                {
                    if (col.GetComponent<MobController>() == true)
                    {
                        if (CH_Phase_1)
                        {
                            Debug.LogWarning("CRIT PHASE 1 Player");
                            col.GetComponent<MobController>().GetHit(-(Owner.HP * (DamageMultiplier * 2.0f)));
                        }
                        else if (CH_Phase_2)
                        {
                            Debug.LogWarning("CRIT PHASE 2 Player");
                            col.GetComponent<MobController>().GetHit(-(Owner.HP * (DamageMultiplier * 3.0f)));
                        }
                        else
                        {
                            Debug.LogWarning("NO CRITICAL Player");
                            col.GetComponent<MobController>().GetHit(-(Owner.HP * DamageMultiplier));
                        }
                    }
                }
            }
        }
    }
}
