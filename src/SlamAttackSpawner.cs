/*
 * Tints its sprite yellow when UnlocksManager.CHEnemies is 1 and red when it is 2, and sets the
 * matching critical-phase flag. Any other value leaves the colour unchanged.
 */
using UnityEngine;

public class SlamAttackSpawner : MonoBehaviour
{
    private UnlocksManager unlocksManager; 

    private bool CH_Phase_1;

    private bool CH_Phase_2;

    void Start()
    {

        unlocksManager = GameObject.FindObjectOfType<UnlocksManager>();
        if (unlocksManager.CHEnemies == 1)
        {
            CH_Phase_1 = true;

            GetComponent<SpriteRenderer>().color = Color.yellow;
        }
        else if (unlocksManager.CHEnemies == 2)
        {
            CH_Phase_2 = true;

            GetComponent<SpriteRenderer>().color = Color.red;
        }

        
    }

}
