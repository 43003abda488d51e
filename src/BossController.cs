/*
 * Shared base for boss enemies built on MobController. It tracks which numbered trigger area the
 * boss stands in, casts named spells from a table, and reports a facing direction. It also draws a
 * floating health bar. speedOG and accelerationOG are never set here, so a derived class must fill
 * them before ResetSpeed runs. Derived classes call IsNotAttacking, often through Invoke, to
 * return control to the nav agent after an attack.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class BossController : MobController
{
    public int maxSpeed = 100;
    public int HealthBarOffset = 100;
    public float attackDuration = 1;
    public float reactionTime = .5f;
    private Vector2 SpellDir;
    protected int Quad;
    protected float quarterHealth;
    protected float halfHealth;
    protected float speedOG;
    protected float accelerationOG;

    public string[] attackSequence;
    public NewSpellTable spellsTable;
    private int _attackIndex;

    protected string NextAttack
    {
        get
        {
            // Returns the current entry, then advances the index with wraparound: with three
            // entries and index 2, it returns entry 2 and resets the index to 0. An empty array
            // throws on the read.
            string nextAttack = attackSequence[_attackIndex];
            _attackIndex = (_attackIndex + 1) % attackSequence.Length;
            return nextAttack;
        }
    }

    public GameObject player;
    private Vector2 _lastVector;
    public float distanceAway;


    public NavMeshAgent2D navi;


    public bool ability;
    public bool isAttacking;



    public void ResetSpeed()
    {
        navi.speed = speedOG;
        navi.acceleration = accelerationOG;

    }

    public override void Die()
    {
        state = MobController.State.Dead;
        var go = Instantiate(Resources.Load("Blood Pool", typeof(GameObject))) as GameObject;
        go.transform.position = transform.position;
        Destroy(gameObject);
    }

    protected void IsNotAttacking()
    {
        Debug.Log("isNotAttacking");
        isAttacking = false;
        // Undoes attack setup: the agent is back on, the boss is unparented, and both colliders
        // are solid again. ChangePath makes the agent take a fresh route.
        navi.enabled = true;
        transform.parent = null;
        GetComponent<PolygonCollider2D>().isTrigger = false;
        GetComponent<CircleCollider2D>().isTrigger = false;
        navi.ChangePath();

    }

    protected bool CloserThan(Vector3 destination, float dist)
    {


        // Compares squared planar distance with dist squared, ignoring z. An offset of (3,4) with
        // dist 5 gives 25 < 25, which is false, so exactly at the boundary counts as not closer.
        return Math.Pow(transform.position.x - destination.x, 2) +
            Math.Pow(transform.position.y - destination.y, 2) <
            dist * dist;
    }


    public override Vector2 GetMovementVector()
    {
        return Vector2.zero;
    }

    public void SpellDirection(Vector2 dir)
    {
        SpellDir = dir;
    }

    public override Vector2 GetFacingVector()
    {
        Vector2 move;
        // While the agent steers, facing follows its velocity; during a charge with the agent off,
        // it follows the direction last given to SpellDirection.
        if (navi.enabled)
        {
            move = navi.velocity;
        }
        else
        {
            move = SpellDir;
        }
        move.Normalize();
        // A zero vector keeps the last nonzero facing instead of snapping to a default.
        if (move == Vector2.zero) { move = _lastVector; }
        else _lastVector = move;
        return move;
    }

    public void UseAbility(Vector2 target, string abilityName)
    {

        spellsTable[abilityName].Use(transform, target);

    }

    public void OnTriggerStay2D(Collider2D collider)
    {
        int intOut;
        // Only colliders whose name parses as an integer count as areas. That number becomes Quad,
        // and leaving any such collider resets Quad to 0.
        if (Int32.TryParse(collider.name, out intOut))
        {


            Quad = intOut;

        }
    }

    public void OnTriggerExit2D(Collider2D collider)
    {
        int intOut;
        if (Int32.TryParse(collider.name, out intOut))
        {
            Quad = 0;
        }
    }
    protected virtual void OnGUI()
    {
        int guiSize = 100;

        Vector3 worldPosition = Controls.CamMain.WorldToScreenPoint(transform.position);
        worldPosition.x -= guiSize / 2;
        // GUI y counts from the top, so the screen y is flipped and raised by HealthBarOffset. x
        // is shifted by half the width to center the 100-pixel bar.
        worldPosition.y = Screen.height - worldPosition.y - HealthBarOffset;


        GUI.DrawTexture(new Rect(worldPosition, new Vector2(guiSize, 10)), Texture2D.whiteTexture, ScaleMode.StretchToFill, true, 0, new Color(0f, 0f, 0f), 0f, 0f);
        // The dark red bar is 100 times HP/HPMax wide over the black backing, so half health shows
        // 50 pixels.
        GUI.DrawTexture(new Rect(worldPosition, new Vector2((guiSize) * (HP / HPMax), 10)), Texture2D.whiteTexture, ScaleMode.StretchToFill, true, 0, new Color(0.5f, 0f, 0f), 0f, 0f);
    }









}
