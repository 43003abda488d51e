/*
 * Fixed four-slot spell holder. AddSpell fills the first free slot and raises OnSpellAdded with
 * its index. Setting SelectedIndex snaps to the nearest filled slot. UseSelectedSpell aims within
 * the selected spell's range and casts it once that slot's cooldown has passed. An empty selected
 * slot reads as EmptySpell.
 */
using System;
using UnityEngine;

// Collection of SpellBase instances

// Each player and enemy should have a copy of this

// Other Minions won't have any customizability,
// therefore have their own spellbook in some way

public class NewInventory : MonoBehaviour
{
    public const int SIZE = 4;

    public NewSpellBase EmptySpell;
    [SerializeField] private NewSpellBase[] Spells = new NewSpellBase[SIZE];

    private int _SelectedIndex = 0;
    public int SelectedIndex
    {
        get { return _SelectedIndex; }
        set
        {
            // Searches forward, wrapping, when the new value is at or above the current index, and
            // backward otherwise. For example, from 0, setting 1 with slot 1 empty and slot 2
            // filled lands on 2. If every slot is empty, the last probed index stays.
            bool dir = value >= _SelectedIndex;
            for (int i = 0; i < SIZE; i++)
            {

                _SelectedIndex = (value + SIZE + (dir ? i : -i)) % SIZE;
                if (Spells[_SelectedIndex]) break;
            }
        }
    }
    public NewSpellBase SelectedSpell { get { return Spells[SelectedIndex] ?? EmptySpell; } }

    float[] LastUsed = new float[SIZE];

    public event Action<int, NewSpellBase> OnSpellAdded;

    public NewSpellBase this[int i]
    {
        get { return Spells[i]; }
    }

    public int AddSpell(NewSpellBase spell)
    {
        for (int i = 0; i < SIZE; i++)
        {
            if (!Spells[i])
            {
                Spells[i] = spell;
                OnSpellAdded?.Invoke(i, spell);
                return i;
            }
        }
        return -1;
    }

    public void UseSelectedSpell()
    {
        Vector2 target = Controls.ClampedWorldTarget(transform.position, SelectedSpell.Range);
        // LastUsed starts at 0, so a slot cannot be used until Time.time exceeds its Cooldown.
        bool cooldown = Time.time > LastUsed[SelectedIndex] + SelectedSpell.Cooldown;
        // A ranged spell is refused when the clamped target lands exactly on the caster.
        bool validDist = (SelectedSpell.Range == 0) || (Vector2.Distance(transform.position, target) != 0);
        if (cooldown && validDist)
        {
            LastUsed[SelectedIndex] = Time.time;
            SelectedSpell.Use(transform, target);
        }
    }

    private void OnValidate()
    {
        if (Spells.Length != SIZE)
            Spells = new NewSpellBase[SIZE];
    }

    public bool SpellExists(NewSpellBase spell)
    {
        foreach (NewSpellBase SpellInInventory in Spells)
        {
            if (SpellInInventory == spell)
            {
                return true;
            }

        }
        return false;
    }
}
