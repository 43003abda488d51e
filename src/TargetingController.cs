/*
 * Draws a targeting line for the spell selected in a SpellInventory on the same object, and works
 * out where the aim points, from the mouse or the Aim stick.
 */
using System;
using UnityEngine;

[Obsolete("pls no use")]
public class TargetingController : MonoBehaviour
{
    public Texture2D CursorTexture;
    public RegularPolygonRenderer RangeRenderer;
    public RegularPolygonRenderer AoERenderer;
    private LineRenderer LR;
    private SpellInventory SI;

    public Vector2 AttackUnitDirection 
    { 
        get 
        {
            if (Controls.UsingMouse)
            {
                return (Controls.MouseWorldPosition() - (Vector2)transform.position).normalized;
            }
            else
            {
                return Controls.GetVector(Controls.Name.Aim).normalized;
            }
        } 
    }
    /// <summary>
    /// In stick mode the aim vector is scaled by the spell's range; in mouse mode the distance to
    /// the mouse is clamped to that range along the direction to the mouse.
    /// </summary>
    public Vector2 Target 
    {
        get
        {
            //Reduce function calls
            float range = SI.SelectedSpell.Range;
            if (!Controls.UsingMouse)
            {
                //We're in right-stick mode
                return Controls.GetVector(Controls.Name.Aim) * range + (Vector2)transform.position;
            }

            float distance = Vector2.Distance((Vector2)transform.position, Controls.MouseWorldPosition()); 
            
            return AttackUnitDirection * Mathf.Clamp(distance, 0, range) + (Vector2)transform.position;
        }
    }

    void Awake()
    {
        // The hotspot (16, 16) is the point of the cursor texture that marks the click position.
        Cursor.SetCursor(CursorTexture, new Vector2(16, 16), CursorMode.Auto);

        LR = GetComponent<LineRenderer>();
        SI = GetComponent<SpellInventory>();

        RangeRenderer.gameObject.SetActive(false);
        AoERenderer.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

        // The line is shown only for the two line target modes.
        LR.enabled = SI.SelectedSpell.TargetMode.HasAnyFlags(TargetMode.LineStatic | TargetMode.LineDyanmic);
        // A static line reaches full range along the aim; any other line ends at Target, given as
        // an offset from this object.
        if (SI.SelectedSpell.TargetMode.HasAllFlags(TargetMode.LineStatic))
        {  
            LR.SetPosition(1, AttackUnitDirection * SI.SelectedSpell.Range);
        }
        else
        {
            LR.SetPosition(1, (Vector3)Target - transform.position);
        }
    }
}
