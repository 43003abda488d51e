/*
 * A slime pool that slows the player while they stand in it and later fades away. After stayTime
 * seconds, it tells its creator once to lower its pool count. It then fades its alpha from 1 to 0
 * over fadeTime seconds and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlimePoolController : MonoBehaviour
{
    public float AccelerationMod;
    public float MaxSpeedMod;
    public float DecelerationMod;
    public float stayTime = 2f;
    private float timeLeft;
    public GameObject parent = null;
    public float fadeTime = 90f;
    private float t = 0f;

    void Start()
    {
        timeLeft = stayTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (timeLeft <= 0)
        {
            if (parent != null)
            {
                parent.GetComponent<SlimePoolCreator>().DecreaseSlimePool();
                // Cleared so the creator's count drops only once for this pool.
                parent = null;
            }
            Color objColor = gameObject.GetComponent<SpriteRenderer>().color;
            objColor = new Color(objColor.r, objColor.g, objColor.b, Mathf.Lerp(1f, 0f, (t/fadeTime)));
            t += Time.deltaTime;
            gameObject.GetComponent<SpriteRenderer>().color = objColor;
            // Lerp clamps t/fadeTime at 1, so alpha reaches exactly 0 after fadeTime seconds; for
            // example, with fadeTime 90 alpha is 0.5 at 45 s.
            if (objColor.a == 0)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            timeLeft -= Time.deltaTime;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Player")
        {
            Debug.Log("slowmo");
            collision.gameObject.GetComponent<Phys2DMovement>().ModPhysics(AccelerationMod, MaxSpeedMod, DecelerationMod);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.name == "Player")
        {
            col.gameObject.GetComponent<Phys2DMovement>().ResetPhysics();
        }
    }
}
