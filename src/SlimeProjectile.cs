/*
 * Slime shot that swaps the base trigger for a solid 48-unit box on a kinematic body and moves by
 * velocity. It leaves a slimePool prefab where it stops. That happens past Range, or on its first
 * collision with anything not named like the caster.
 */
using UnityEngine;

public class SlimeProjectile : Projectile
{

    void Start()
    {
       
        if (Launched)
        {
            if (Direction == Vector2.zero)
            {
                Destroy(gameObject);
            }
                Destroy(gameObject.GetComponent<PolygonCollider2D>());
                gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                // Full kinematic contacts let this kinematic body get OnCollisionEnter2D against
                // kinematic and static bodies.
                gameObject.GetComponent<Rigidbody2D>().useFullKinematicContacts = true;
                gameObject.AddComponent<BoxCollider2D>().size = new Vector2(48, 48);

                gameObject.GetComponent<Rigidbody2D>().velocity = Direction * SpellInstance.Speed;
        }
    }

    void Update()
    {
        if (Launched)
        {
            gameObject.GetComponent<Rigidbody2D>().velocity = Direction * SpellInstance.Speed;

            if (Vector2.Distance(transform.position, StartPosition) > SpellInstance.Range)
            {
                Instantiate(Resources.Load("slimePool", typeof(GameObject)),
                   gameObject.transform.position, //destination where it spawns
                   Quaternion.identity);

                Destroy(gameObject);
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D c2d)
    {
        MobController mc = c2d.collider.GetComponent<MobController>();
        if (mc)
            SpellInstance.ForEachMob(mc, SpellInstance.Damage);
        else
            SpellInstance.ForEachNonMob(c2d.collider);

        Debug.Log(c2d.transform.name);
        // The caster is recognised by name, so touching the caster does not end the shot. That
        // contact still went through the spell's mob handling above.
        if (c2d.transform.name != this.Caster.name)
        {
            Instantiate(Resources.Load("slimePool", typeof(GameObject)),
                   gameObject.transform.position, //destination where it spawns
                   Quaternion.identity);
            Destroy(gameObject);
        }
    }

    private void OnCollisionStay2D(Collision2D c2d)
    {

        Debug.Log("moop" + c2d.transform.name);


    }



}
