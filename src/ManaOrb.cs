/*
 * A pickup that gives the player ManaRestoreValue mana on contact, unless the player's mana equals
 * the maximum. When used, it hides itself and is destroyed half a second later.
 */
using UnityEngine;

public class ManaOrb : MonoBehaviour
{
    public int ManaRestoreValue = 20;

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.GetComponent<PlayerController>())
        {
            Debug.Log("Restoring Mana");
            PlayerController player = col.GetComponent<PlayerController>();

            if(player.GetMana() != player.GetMaxMana())
            {
                gameObject.GetComponent<SpriteRenderer>().enabled = false;
                // Turning the collider off at once keeps a second contact from restoring mana
                // again during the 0.5 s before destruction.
                gameObject.GetComponent<Collider2D>().enabled = false;
                player.RestoreMana(ManaRestoreValue);
                Destroy(gameObject, 0.5f);
            }
        }
    }
}
