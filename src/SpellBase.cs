using UnityEngine;

/// <summary>
/// Spell asset of the old spell system, listed and looked up by SpellName in SpellsTable.
/// </summary>
public abstract class SpellBase : ScriptableObject
{
    public string SpellName;
}
