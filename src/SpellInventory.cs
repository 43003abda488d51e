/*
 * Player spell selection, built in Awake from the spell table. Spells are grouped by BloodType
 * into four hot inventories of up to five each, and each group's first spell fills one HotSpells
 * slot. CycleSelected steps through HotSpells. UseSelectedSpell casts the selection at an aimed
 * point once its cooldown has passed. NullSpell stands in while nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// How the player's spells are stored
// 5 spells per hot inventory, 4 types (blood types)

[RequireComponent(typeof(TestingScript.TestingMinion))]
public class SpellInventory : MonoBehaviour
{
    public const int HOT_INVENTORY_SIZE = 5;

    public NewSpellBase[] HotSpells = new NewSpellBase[4];
    public Dictionary<NewSpellBase, float> LastUsed = new Dictionary<NewSpellBase, float>();
    
    private NewSpellBase _SelectedSpell;
    public NewSpellBase SelectedSpell
    {
        get { return _SelectedSpell ?? NullSpell; }
        set { _SelectedSpell = value; }
    }

    public float SelectedRadius
    {
        get
        {
            if (SelectedSpell is AoESpellBase)
                return (SelectedSpell as AoESpellBase).Radius;

            return 32;
        }
    }

    public NewSpellTable SpellTable;

    private NewSpellBase[][] HotInventories = new NewSpellBase[4][];

    public NewSpellBase NullSpell;

    public List<NewSpellBase> AllSpells;

    private TestingScript.TestingMinion TestBot;

    public void CycleSelected(bool next)
    {
        int newIndex = 1;     // Right after Null, don't wrap around to the Null ever

        if (SelectedSpell != NullSpell)
        {
            // A selection not in HotSpells gives -1 here, which steps to 0 forward or to 2
            // backward.
            newIndex = Array.IndexOf(HotSpells, SelectedSpell);
            newIndex += (next ? 1 : -1);    // Move up one
            // For example, at 3 moving next gives (4 + 4) % 4 = 0, and at 0 moving back gives (-1
            // + 4) % 4 = 3.
            newIndex = (newIndex + HotSpells.Length) % HotSpells.Length;   // Fix newIndex to it wraps around suitably
        }

        SelectedSpell = HotSpells[newIndex];
    }

    void Awake()
    {
        // Read spells from the lookup table
        AllSpells = SpellTable.SpellsOfType<NewSpellBase>().ToList();
        
        for (int i = 0; i < 4; i++)
        {
            HotInventories[i] = new NewSpellBase[HOT_INVENTORY_SIZE];
            NewSpellBase[] typeSpells = SpellsOfType((BloodType) i);

            // Spells past the fifth of a blood type are dropped. A type with no spells leaves its
            // HotSpells entry null.
            for (int j = 0; j < typeSpells.Length && j < HotInventories[i].Length; j++)
            {
                HotInventories[i][j] = typeSpells[j];
            }

            HotSpells[i] = HotInventories[i][0];
        }
    }

    private NewSpellBase[] SpellsOfType(BloodType bt)
    {
        return AllSpells.Where(spell => spell.BloodType == bt).ToArray();
    }

    public void UseSelectedSpell()
    {
       

        bool cooldown = LastUsed.TryGetValue(SelectedSpell, out float u);
        // A spell never used has no entry and fires at once. Otherwise it needs Time.time past its
        // last use plus Cooldown.
        if (!cooldown || cooldown && u + SelectedSpell.Cooldown < Time.time)
        {
            LastUsed[SelectedSpell] = Time.time;
            SelectedSpell.Use(transform, Target());
           
            
        }
    }

    // Look. If this doesn't make sense, I don't know what to tell you.
    private Vector2 Target()
    {
        float range = SelectedSpell.Range;
        // Stick aim uses the aim vector scaled by range, offset from the caster.
        if (!Controls.UsingMouse) return Controls.GetVector(Controls.Name.Aim) * range + (Vector2)transform.position;
        float mouseDist = Vector2.Distance(transform.position, Controls.MouseWorldPosition());
        // Mouse aim points toward the cursor at its distance clamped to range. For example, a
        // cursor 300 away with range 200 gives a point 200 along that line.
        return (Controls.UsingMouse ? (Controls.MouseWorldPosition() - (Vector2)transform.position).normalized :
                                        Controls.GetVector(Controls.Name.Aim).normalized)
                                        * Mathf.Clamp(mouseDist, 0, range)
                                        + (Vector2)transform.position;
    }

    public NewSpellBase[] GetHotInventory(BloodType bt)
    {
        return HotInventories[(int) bt];
    }
}
