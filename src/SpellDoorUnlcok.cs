using UnityEngine;

public class SpellDoorUnlcok : MonoBehaviour
{
    private GameObject Portal;

    // Start is called before the first frame update
    void Start()
    {
        // Assumes one Doorway in the scene; it is hidden until this object does something else.
        Portal = FindObjectOfType<Doorway>().gameObject;
        Portal.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Any collider entering counts, not only the player.
        FindObjectOfType<BossVictoryManager>().GetComponent<BossVictoryManager>().BossDefeated = true;
    }
}
