/*
 * Wall projectile that replaces the base trigger with a solid 128-unit box on a kinematic body and
 * moves by velocity. It flips its sprite when travelling toward positive x. When a player casts
 * it, each rigidbody it hits other than the caster has its nav agent recorded and disabled. Once
 * past Range, it re-enables and repaths those agents and destroys itself. Mob damage skips
 * players, and the base trigger handling is switched off.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class WallProj : Projectile
{
    List<NavMeshAgent2D> navMeshA;
    HashSet<Collider2D> c2dSet;

    // Start is called before the first frame update
    void Start()
    {
        if (Launched)
        {
            if (Direction == Vector2.zero)
            {
                Destroy(gameObject);
            }
            Destroy(gameObject.GetComponent<PolygonCollider2D>());
            //Start Rigidbody
            gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

            gameObject.AddComponent<BoxCollider2D>().size = new Vector2(128, 128);

            gameObject.GetComponent<Rigidbody2D>().velocity = Direction * SpellInstance.Speed;
            if (Direction.x > 0)
            {
                gameObject.GetComponent<SpriteRenderer>().flipX = true;
            }

            navMeshA = new List<NavMeshAgent2D>();
            c2dSet = new HashSet<Collider2D>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Launched)
        {
            gameObject.GetComponent<Rigidbody2D>().velocity = Direction * SpellInstance.Speed;

            if (Vector2.Distance(transform.position, StartPosition) > SpellInstance.Range)
            {
                // Entries can be null, either from hit bodies without a nav agent or from agents
                // destroyed since; those are skipped.
                for (int i = 0; i < navMeshA.Count; i++)
                {

                    if (navMeshA[i] != null)
                    {
                        navMeshA[i].enabled = true;
                        navMeshA[i].ChangePath();
                    }
                }

                Destroy(gameObject);
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D c2d)
    {
        if (Launched && Caster.gameObject.GetComponent<PlayerController>())
        {
            Rigidbody2D rb = c2d.collider.GetComponent<Rigidbody2D>();
            if (rb != null && rb.name != this.Caster.name)
            {
                navMeshA.Add(rb.GetComponent<NavMeshAgent2D>());
                // Every recorded agent is disabled again on each hit, not only the new one.
                for (int i = 0; i < navMeshA.Count; i++)
                {

                    if (navMeshA[i] != null)
                        navMeshA[i].enabled = false;
                }
            }
        }

        MobController mc = c2d.collider.GetComponent<MobController>();
        if (mc)
        {
            if (mc.GetComponent<PlayerController>() == null)
            {

                SpellInstance.ForEachMob(mc, SpellInstance.Damage);
            }
        }
        else
            SpellInstance.ForEachNonMob(c2d.collider);
    }

    /// <summary>
    /// Empty override so trigger contacts do nothing; hits come only through OnCollisionEnter2D.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D c2d)
    {

    }
}
