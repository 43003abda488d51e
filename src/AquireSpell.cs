using UnityEngine;

public class AquireSpell : MonoBehaviour
{
    public NewSpellBase Spell;
    // Start is called before the first frame update
    void Start()
    {
        // Hidden if the player already has this spell selected.
        if (Spell == FindObjectOfType<PlayerController>().GetComponent<NewInventory>().SelectedSpell)
            gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<PlayerController>())
        {
            // Destroy takes effect at frame end, so the spell is still added below.
            Destroy(gameObject);
            collision.GetComponent<NewInventory>().AddSpell(Spell);
        }
    }
}
