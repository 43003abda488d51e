/*
 * Mirrors a MobController's state onto an Animator each frame. The state's name becomes the
 * integer "State" parameter, and the mob's facing becomes a "Rotation" angle in degrees. Start
 * must run before Update, because it fetches both components and pushes the first state. After
 * that, Update calls SetState only when the state name changes, except while dead. During the
 * three swipe states, Rotation follows the aim input instead of the facing, and GetDirection reads
 * Rotation back into one of eight labels.
 */
using System.Diagnostics;
using UnityEngine;


[RequireComponent(typeof(MobController))]
public class AnimatorControllerBasic : MonoBehaviour
{
    /// <summary>
    /// Required by the attribute above, so GetComponent in Start finds it on the same object.
    /// </summary>
    private MobController MC;
    /// <summary>
    /// Name of the state last pushed to the Animator; Update compares against it to skip repeated
    /// SetState calls.
    /// </summary>
    private string state;
    private Animator anim;

    private string direction;

    private void Awake()
    {
    }




    // Start is called before the first frame update
    void Start ()
    {
        MC = GetComponent<MobController>();
        anim = GetComponent<Animator>();//If needed, change to search for component in children

        state = MC.state.ToString();
        SetState();
        anim.SetFloat("Rotation", GetDegrees(MC.GetFacingVector()));
    }

    // Update is called once per frame
    void Update()
    {
        // While dead, the state is pushed again every frame rather than only on change.
        if (MC.state.ToString()=="Dead")
        {
            state = "Dead";
            SetState();

            // Only non-player mobs are removed, with a delay equal to the length of the clip
            // playing on layer 0, so the death clip can play out.
            if (MC.GetComponent<PlayerController>() == null)
            {
                Destroy(this.gameObject, anim.GetCurrentAnimatorClipInfo(0)[0].clip.length);
            }
        }else if (!state.Equals(MC.state.ToString()))
        {
            state = MC.state.ToString();
            SetState();
        }
        if (anim.GetCurrentAnimatorClipInfo(0)[0].clip.name.Contains("Dead"))
        {
            UnityEngine.Debug.LogWarning("Playing animation");
        }
        // Values 9 to 11 are the swipe states set in SetState; during them Rotation is derived
        // from the aim, otherwise from the mob's facing.
        if (anim.GetInteger("State") >= 9 && anim.GetInteger("State") <= 11)
        {
            AttackAnimation();
        }
        else
        {
            anim.SetFloat("Rotation", GetDegrees(MC.GetFacingVector()));
        }
    }
    /// <summary>
    /// Snaps Rotation to one of four diagonals, taking the vertical sign from the mob's facing and
    /// the horizontal sign from the aim. Example: facing 90° gives yNeg 1, aim at 200° gives xNeg
    /// -1, so GetDegrees(-1, 1) yields 135.
    /// </summary>
    public void AttackAnimation()
    {
        Vector2 attackDirection = new Vector2(1, 0);
        
        // Aim is the mouse's offset from this object while the mouse is in use, otherwise the Aim
        // stick.
        if (Controls.UsingMouse)
        {
            attackDirection = Controls.MouseWorldPosition() - ((Vector2)this.transform.position);
            attackDirection = attackDirection.normalized;
        }
        else
        {
            attackDirection = Controls.GetVector(Controls.Name.Aim);
            attackDirection = attackDirection.normalized;
        }

        float MCDirection = GetDegrees(MC.GetFacingVector());
        float localRange = GetDegrees(attackDirection);
        int yNeg = -1;
        int xNeg = 1;

        if ((MCDirection > 0) && (MCDirection <= 180))
        {
            yNeg = 1;
        }
        if ((localRange > 90) && (localRange <= 270))
        {
            xNeg = -1;
        }
        anim.SetFloat("Rotation", GetDegrees(new Vector2(xNeg, yNeg)));
    }

    public void ResetAnim(Animator newAnim)
    {
        anim = newAnim;

        state = MC.state.ToString();
        SetState();
    }

    /// <summary>
    /// Maps the cached state name to the Animator's integer; "Idle" and any name not listed both
    /// give 5.
    /// </summary>
    private void SetState()
    {
        switch (state)
        {
            case "Channel":
                anim.SetInteger("State", 1);
                break;
            case "Dash":
                anim.SetInteger("State", 2);
                break;
            case "Dead":
                anim.SetInteger("State", 3);
                break;
            case "Flinch":
                anim.SetInteger("State", 4);
                break;
            case "Stun":
                anim.SetInteger("State", 6);
                break;
            case "Walk":
                anim.SetInteger("State", 7);
                break;
            case "Falling":
                anim.SetInteger("State", 8);
                break;
            case "UpSwipe":
                anim.SetInteger("State", 9);
                UnityEngine.Debug.Log("UpSwipe entered into anim.SetInt()");
                break;
            case "DownSwipe":
                anim.SetInteger("State", 10);
                UnityEngine.Debug.Log("DownSwipe entered into anim.SetInt()");
                break;
            case "HorizontalSwipe":
                anim.SetInteger("State", 11);
                UnityEngine.Debug.Log("SideSwipe entered into anim.SetInt()");
                break;
            case "Idle":
                anim.SetInteger("State", 5);
                break;
            default:
                anim.SetInteger("State", 5);
                break;
        }
    }

    /// <summary>
    /// Atan alone only covers -90 to 90 degrees, so 180 is added when x is negative and 360 when x
    /// is not negative but y is. Examples: (-1, 1) gives 180 - 45 = 135, (1, -1) gives 360 - 45 =
    /// 315, and (0, -1) gives 360 + Atan(-infinity) = 270.
    /// </summary>
    public float GetDegrees(Vector2 vec) 
    {
        float deg = 0;
        if (vec.x<0)
        {
            deg += 180;
        }else if (vec.y<0)
        {
            deg += 360;
        }
        return (Mathf.Atan((vec.y) / (vec.x)) * Mathf.Rad2Deg) + deg;
    }

    /// <summary>
    /// True before Start has assigned anim, or when this object has no Animator.
    /// </summary>
    public bool IsNull()
    {
        return anim == null;
    }

    /// <summary>
    /// Buckets Rotation into 45° sectors centred on multiples of 45°, so 135 gives "DUL" and 270
    /// gives "F". Anything above 337.5, at or below -1, or NaN falls through to "SR".
    /// </summary>
    public string GetDirection()
    {
        float deg = anim.GetFloat("Rotation");
        if (deg > -1 && deg <= 22.5)
        {
            direction = "SR";
        }
        else if (deg > 22.5 && deg <= 67.5)
        {
            direction = "DUR";
        }
        else if (deg > 67.5 && deg <= 112.5)
        {
            direction = "B";
        }
        else if (deg > 112.5 && deg <= 157.5)
        {
            direction = "DUL";
        }
        else if (deg > 157.5 && deg <= 202.5)
        {
            direction = "SL";
        }
        else if (deg > 202.5 && deg <= 247.5)
        {
            direction = "DDL";
        }
        else if (deg > 247.5 && deg <= 292.5)
        {
            direction = "F";
        }
        else if (deg > 292.5 && deg <= 337.5)
        {
            direction = "DDR";
        }
        else
        {
            direction = "SR";
        }

        return direction;
    }
}
