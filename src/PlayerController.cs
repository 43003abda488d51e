/*
 * Player MobController that reads the controls for movement, spell use, spell switching and vials.
 * HP doubles as the blood spent on spells, so GetMana returns HP. Health rises by HealAmount every
 * HealInterval seconds and drops by slimeDamage at most once per slimeInterval inside a slime
 * pool. Integer-named triggers set the region number that GetQuad returns. A position saved about
 * a second earlier lets RecallPosition return the player after a fall, and Die reloads the current
 * scene carrying the vial state.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MobController
{
    Phys2DMovement pm;
    Rigidbody2D rb2d;
    ParticleSystem ps;
    public float HealAmount = 7;
    public float HealInterval = 1f;
    public float BloodTrailThreshold = 1.5f;

    Vector2 LastFacingVector = new Vector2(1, 0);

    public bool slimePool;
    public float slimeInterval, slimeDamage;
    float lastHit;

    int quad;

    Vector3 SavedPosition;

    protected override void Awake()
    {
        base.Awake();
        pm = GetComponent<Phys2DMovement>();
        rb2d = GetComponent<Rigidbody2D>();
        ps = GetComponent<ParticleSystem>();
        lastHit = Time.time;
        // HealInterval is read once here, so changing it later does not change the repeat rate.
        InvokeRepeating("SelfHeal", 0, HealInterval);
    }

    protected override void Update()
    {
        base.Update();
        // The blood trail emits only above BloodTrailThreshold times the base MaxSpeed; for
        // example, MaxSpeed 10 and threshold 1.5 give 15.
        if (rb2d.velocity.magnitude > pm.MaxSpeed * BloodTrailThreshold)
        {
            ps.enableEmission = true;
        }
        else
        {
            ps.enableEmission = false;
        }
        // Damage comes at most once per slimeInterval; for example, interval 1 and damage 5 drain
        // 5 HP per second.
        if(slimePool && lastHit + slimeInterval < Time.time)
        {
            lastHit = Time.time;
            ModHealth(-slimeDamage, 0f);
        }

        NewInventory inventory = GetComponent<NewInventory>();
        if (Controls.GetInputDown(Controls.Name.Fire)) inventory.UseSelectedSpell();
        if (Controls.GetInputDown(Controls.Name.Next)) inventory.SelectedIndex++;
        if (Controls.GetInputDown(Controls.Name.Prev)) inventory.SelectedIndex--;
        if (Controls.GetInputDown(Controls.Name.Heal)) GetComponent<VialManager>().UseVial();

        // Called every frame, so a SavePosition is queued each frame and each one records the
        // position at the time it runs, one second later, unless the player is falling by then.
        Invoke("SavePosition", 1f);
    }

    public void StopFalling()
    {
        print("stopped falling");
        _state = State.Idle;
    }

    void SavePosition()
    {
        // A fall keeps the last spot before the pit, so RecallPosition does not return into it.
        if (state != State.Falling)
            SavedPosition = transform.position;
    }

    public void RecallPosition()
    {
        transform.position = SavedPosition;
    }

    void SelfHeal()
    {
        ModHealth(HealAmount, 0f);
    }

    public bool TrySpendBlood(float blood)
    {
        // Uses a strict comparison, so a spell can never spend the last HP; for example, HP 20
        // with cost 20 is refused.
        if (HP > blood)
        {
            ModHealth(-blood, 0);
            return true;
        }
        return false;
    }

    public override void Die()
    {
        base.Die();
        state = State.Dead;
        LoadSceneManager.Instance.Reload(
            sceneName: LoadSceneManager.Instance.CurrentScene, 
            fullVials: gameObject.GetComponent<VialManager>().FullVials, 
            blood: gameObject.GetComponent<VialManager>().Blood
            );
    }

    public override Vector2 GetMovementVector()
    {
        // Returns no movement while flinching or falling, so Phys2DMovement zeroes the player's
        // velocity.
        if (state == State.Flinch || state == State.Falling)
        {
            return Vector2.zero;
        }
        return Controls.GetVector(Controls.Name.Move);
    }

    public override Vector2 GetFacingVector()
    {
        if (!Controls.Paused)
        {
            // Keeps the last non-zero velocity direction and does not update it while the game is
            // paused.
            if (GetComponent<Rigidbody2D>().velocity.normalized != Vector2.zero)
            {
                LastFacingVector = GetComponent<Rigidbody2D>().velocity.normalized;
            }
        }
        return LastFacingVector;
    }

    public float GetMana() => HP;

    public float GetMaxMana() => HPMax;

    public void RestoreMana(int amount) => ModHealth(amount);

    public int GetQuad()
    {
        return quad;
    }

    public void OnTriggerStay2D(Collider2D collider)
    {
        if(collider.gameObject.GetComponent<SlimePoolController>()){
            slimePool = true;
        }

        int col; //region collider
        // Region colliders are named with integers; any other trigger leaves the region alone.
        if (Int32.TryParse(collider.name, out col))
        {
            quad = col;
        }

    }

    public void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.GetComponent<SlimePoolController>())
        {
            slimePool = false;
        }

        int col; //region collider
        if (Int32.TryParse(collider.name, out col))
        {
            // Leaving any integer-named trigger sets the region to 0; a region still overlapped
            // sets it again on its next stay call.
            quad = 0;
        }
    }
}
