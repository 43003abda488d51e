using UnityEngine;

public class ChargeAttack : MonoBehaviour
{
    public Vector3 direction;
    public float Speed;
    public float DPAmount;
    public bool hitTarget = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // With no child left, the attack removes itself.
        if(transform.childCount < 1)
        {
            Destroy(this.gameObject);
        }
        else if (!transform.GetChild(0).localPosition.Equals(new Vector3(0, 0, 0)))
        {
            // Any offset the child picked up is moved onto the parent, so the parent follows the
            // child and the child sits back at zero.
            transform.position = transform.GetChild(0).position - transform.GetChild(0).localPosition;
            transform.GetChild(0).localPosition = new Vector3(0,0,0);
        }
        if(!hitTarget && transform.childCount > 0)
        {
            // The step is per frame, not scaled by deltaTime, so charge speed depends on frame
            // rate.
            transform.position += direction.normalized * Speed;
            // The hitbox copies the child's collider shape every frame so it matches the current
            // sprite.
            GetComponent<PolygonCollider2D>().points = transform.GetChild(0).GetComponent<PolygonCollider2D>().points;
        }
    }

    /// <summary>
    /// checks whether this object is closer than dist to destination
    /// </summary>
    /// <param name="destination"></param>
    /// <param name="dist"></param>
    /// <returns>true if current position is within distance dist of destination</returns>
    protected bool CloserThan(Vector3 destination, float dist)
    {
        return (System.Math.Pow(transform.position.x - destination.x, 2) + System.Math.Pow(transform.position.y - destination.y, 2) <
        dist * dist);
    }

    // on hit player, do damage; on hit a solid non-mob, release the child and destroy this attack
    void OnTriggerEnter2D(Collider2D collision)
    {
        PlayerController player = collision.gameObject.GetComponent<PlayerController>();
        if (player)
        {
            // The player is pushed along the charge, and the charge stops moving after this hit.
            player.gameObject.GetComponent<Rigidbody2D>().AddForce(direction * 40);
            player.GetHit(-DPAmount);
            hitTarget = true;
            GameObject.Instantiate(Resources.Load("Blood Pool", typeof(GameObject)) as GameObject).transform.position = transform.position;
        }
        else if(!collision.gameObject.GetComponent<MobController>() && !collision.isTrigger && transform.childCount > 0)
        {
            Transform child = transform.GetChild(0);
            child.GetComponent<Collider2D>().enabled = true;
            child.GetComponent<Rigidbody2D>().AddForce(-direction * 2);
            // The child is detached with its collider on and a small push back, so it survives the
            // destruction of the attack.
            transform.DetachChildren();
            
            Destroy(this.gameObject);
            
            
        }
    }

    void OnCollisionEnter2D(Collision2D c2d)
    {
        Debug.Log(c2d.gameObject.name + " collision with");
    }

}
