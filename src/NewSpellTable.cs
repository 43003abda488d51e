/*
 * Asset listing spells, with lookup by SpellName and filtering by subclass. The lookup is built
 * once, on first indexer access. When names repeat, the first listed spell wins and later ones are
 * logged and skipped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Spell Lookup Table")]
public class NewSpellTable : ScriptableObject
{
    public List<NewSpellBase> Spells = new List<NewSpellBase>();
    Dictionary<string, NewSpellBase> Lookup;

    public NewSpellBase this[string key]
    {
        get
        {
            if (Lookup == null) InitLookup();
            // An unknown key throws KeyNotFoundException.
            return Lookup[key];
        }
    }

    public IEnumerable<T> SpellsOfType<T>() where T : NewSpellBase
    {
        return Spells.OfType<T>();
    }

    private void InitLookup()
    {
        Lookup = new Dictionary<string, NewSpellBase>();
        foreach (NewSpellBase spell in Spells)
        {
            if (Lookup.ContainsKey(spell.SpellName))
            {
                Debug.LogWarning(spell.SpellName + " used multiple times as a spell name.");
                continue;
            }

            Lookup.Add(spell.SpellName, spell);
        }
    }
}
