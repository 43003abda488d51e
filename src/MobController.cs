/*
 * Base class for the player and the enemies. It holds health, a state machine run each Update, hit
 * handling and death sounds. Update derives the state, tints the sprite to match, times flinches,
 * shrinks falling mobs and calls Die when the state becomes Dead. GetHit puts the mob into Flinch
 * before changing HP, and the HP check in the next Update turns an empty mob to Dead. Once
 * Falling, the state property ignores further changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Phys2DMovement))]
public class MobController : MonoBehaviour
{

    public AudioClip DeathSound;

    public ColliderUpdater colUpdater;

    public bool InvulnFlinches = false;

    public float HPMax = 100.0f;

    /// <summary>
    /// Current health, set to HPMax in Start and kept between 0 and HPMax by ModHealth.
    /// </summary>
    public float HP;

    protected State _state;

    [HideInInspector]
    public bool IsInvuln;

    public float FlinchTime = 0.25f;
    private float FlinchTimeCurrent;

    public float FallTime = 1.0f;
    private float FallTimeCurrent;

    private SpriteRenderer sr;

    public bool isDead = false;

    private float difference = 0.4f;

    private Vector2 oldPos;

    public AudioClip Bellow;

    public State state {
        get {
            return _state;
        }
        set {
            // Once Falling, writes through this property are ignored; only assigning _state
            // directly leaves that state.
            if(_state != State.Falling) {
                _state = value;
            }
        }
    }

    protected virtual void Awake() {
        // A mob with a Bellow clip plays it after 10 s, unless Die cancels that first.
        if(Bellow)
            Invoke("PlayBellow", 10);
    }

    protected virtual void Start()
    {
        this.oldPos = this.gameObject.transform.position;
        HP = HPMax;

        // The player starts Idle and every other mob starts in Walk.
        if(this.GetComponent<PlayerController>()) {
            this.state = State.Idle;
        } else {
            state = State.Walk;
        }

        FlinchTimeCurrent = FlinchTime;
        FallTimeCurrent = FallTime;

        sr = GetComponent<SpriteRenderer>();
    }

    protected virtual void Update()
    {
        // Only these two types get Walk and Idle from their rigidbody velocity, unless flinching;
        // other mobs set their own state.
        if((this is DeerBoss || this is PlayerController) && state != State.Flinch) {
            if((this.gameObject.GetComponent<Rigidbody2D>().velocity) != Vector2.zero) {
                this.oldPos = this.gameObject.transform.position;
                this.state = State.Walk;
            } else {
                this.state = State.Idle;
            }
        }

        // Zero HP forces Dead, though the setter keeps a Falling mob in Falling.
        if(HP <= 0.0f)
        {
            this.state = State.Dead;
        }

        // Recomputed every frame, so invulnerability holds only during a flinch of a mob with
        // InvulnFlinches set. GetHit sees the value from the last Update.
        IsInvuln = false;

        // isDead is set on the same frame Die is called, so Die runs only once from here.
        if (!isDead)
        {
            switch (state)
            {
                case State.Idle:
                    sr.color = Color.white;
                    break;
                case State.Walk:
                    sr.color = Color.white;
                    break;
                case State.Flinch:
                    sr.color = Color.red;

                    IsInvuln = InvulnFlinches;
                    // With FlinchTime 0.25 at 60 fps, the red tint lasts about 15 frames. The
                    // state then returns to Idle and the timer resets for the next hit.
                    FlinchTimeCurrent -= Time.deltaTime;
                    if (FlinchTimeCurrent <= 0)
                    {
                        state = State.Idle;
                        FlinchTimeCurrent = FlinchTime;
                    }
                    break;
                case State.Dead:
                    isDead = true;
                    Die();
                    break;
                case State.Falling:
                    print("falling");
                    sr.color = Color.white;
                    // Each frame the scale covers 5·deltaTime of the remaining way to zero, about
                    // 8% at 60 fps. Assigning the Vector2 result sets the z scale to 0. Unity's
                    // vector == is approximate, so the fall ends once the scale is within a tiny
                    // distance of zero.
                    gameObject.transform.localScale = Vector2.Lerp(gameObject.transform.localScale, Vector2.zero, 5 * Time.deltaTime);
                    if (gameObject.transform.localScale == Vector3.zero || FallTimeCurrent == 0)
                    {
                        isDead = true;
                        Die();
                    }
                    break;
                case State.DownSwipe:
                    sr.color = Color.white;
                    break;
                case State.UpSwipe:
                    sr.color = Color.white;
                    break;
                case State.HorizontalSwipe:
                    sr.color = Color.white;
                    break;
            }
            if (IsInvuln)
            {
                // Invulnerable mobs are drawn at half alpha on top of the red flinch tint.
                Color c = sr.color;
                c.a = 0.5f;
                sr.color = c;
            }
        }
    }

    public void ModHealth(float mod, float delay = 0)
    {
        if (mod == 0) return;
        // A positive delay defers the change through a coroutine, which calls back with no delay.
        // Damage arrives as a negative mod. Healing 20 at 90 of 100 HP ends at 100.
        if (delay <= 0) HP = Mathf.Clamp(HP + mod, 0, HPMax);
        else StartCoroutine(ModHealthDelayed(mod, delay));
    }

    IEnumerator ModHealthDelayed(float mod, float delay)
    {
        yield return new WaitForSeconds(delay);
        ModHealth(mod);
    }

    public void GetHit(float damage)
    {
        if (IsInvuln)
        {
            Debug.Log(gameObject.name + " would have taken damage, but INVULNERABLE");
            return;
        }
        // Flinch is set before the damage, so a hit that empties HP still shows the flinch until
        // the next Update turns the state to Dead.
        state = State.Flinch;
        ModHealth(damage);
    }

    public virtual void Die()
    {
        // The bellow plays at once and its delayed copy is cancelled. A missing DeathSound is
        // loaded from Resources as enemy_death and played through an AudioSource found in the
        // scene.
        this.PlayBellow();
        CancelInvoke("PlayBellow");
        if (!DeathSound)
            DeathSound = Resources.Load<AudioClip>("enemy_death");
        FindObjectOfType<AudioSource>().PlayOneShot(DeathSound);
    }

    private void PlayBellow() {
        FindObjectOfType<AudioSource>().PlayOneShot(Bellow);
    }

    /// <summary>
    /// The base versions throw, so any subclass whose movement or facing is asked for must override
    /// them.
    /// </summary>
    public virtual Vector2 GetMovementVector() {
        throw new NotImplementedException("Behavior not overridden in derived class.");
    }

    public virtual Vector2 GetFacingVector() {
        throw new NotImplementedException("Behavior not overridden in derived class.");
    }

    public enum State {
        Idle, Walk, Flinch, Channel, Stun, Dash, Dead, Attack, Falling, UpSwipe, DownSwipe, HorizontalSwipe
    }
}
