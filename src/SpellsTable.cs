/*
 * Asset holding a list of spells, looked up by SpellName through a dictionary built on first
 * indexer access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
[Obsolete("Use NewSpellTable")]
public class SpellsTable : ScriptableObject
{
    [SerializeField]
    private List<SpellBase> Spells = new List<SpellBase>();
    public SpellBase this[string key]
    {
        get
        {
            if (Lookup == null)
            {
                // The dictionary is built once, so later changes to Spells are not reflected.
                InitLookup();
            }
            // A name not in the table throws KeyNotFoundException.
            return Lookup[key];
        }
    }

    private Dictionary<string, SpellBase> Lookup;

    public IEnumerable<T> SpellsOfType<T>() where T : SpellBase
    {
        return Spells.OfType<T>();
    }

    private void InitLookup()
    {
        Lookup = new Dictionary<string, SpellBase>();

        foreach (var item in Spells)
        {
            // On a duplicate name the first spell is kept and later ones are logged and skipped.
            if (Lookup.ContainsKey(item.SpellName))
            {
                Debug.LogWarning(item.SpellName + " used multiple times as a spell name.");
                continue;
            }
            Lookup.Add(item.SpellName, item);
        }
    }

    public bool ValidateName(string name) => true;
}
