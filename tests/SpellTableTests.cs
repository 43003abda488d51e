/*
 * Checks both spell table types. The indexer returns the first spell with a given name and throws
 * KeyNotFoundException for unknown names, and SpellsOfType filters by type in list order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpellTableTests : World
{
    [Fact]
    public void NewTableLooksUpByNameFirstDuplicateWinsUnknownThrows()
    {
        var table = ScriptableObject.CreateInstance<NewSpellTable>();
        var first = Spell<MeleeSpellBase>("Claw");
        var second = Spell<BeamSpellBase>("Claw");
        var beam = Spell<BeamSpellBase>("Beam");
        table.Spells.AddRange(new NewSpellBase[] { first, second, beam });
        Assert.Same(first, table["Claw"]);
        Assert.Same(beam, table["Beam"]);
        Assert.Throws<KeyNotFoundException>(() => table["Nope"]);
        // Only second and beam are BeamSpellBase, so the MeleeSpellBase named Claw is left out.
        Assert.Equal(new NewSpellBase[] { second, beam }, table.SpellsOfType<BeamSpellBase>().ToArray());
    }

    /// <summary>
    /// A concrete passive spell with empty equip hooks, giving CreateInstance a type it can build.
    /// </summary>
    class Passive : PassiveSpellBase
    {
        public override void OnEquip() { }
        public override void OnUnequip() { }
    }

    [Fact]
    public void OldTableLooksUpByNameFirstDuplicateWinsUnknownThrows()
    {
        var table = ScriptableObject.CreateInstance<SpellsTable>();
        var a = ScriptableObject.CreateInstance<Passive>();
        var b = ScriptableObject.CreateInstance<Passive>();
        a.SpellName = b.SpellName = "Same";
        // SpellsTable keeps its list in a non-public instance field named Spells, so reflection
        // fetches it to add the spells.
        var list = (List<SpellBase>)typeof(SpellsTable).GetField("Spells", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(table);
        list.Add(a);
        list.Add(b);
        Assert.Same(a, table["Same"]);
        Assert.Throws<KeyNotFoundException>(() => table["Other"]);
        Assert.Equal(2, table.SpellsOfType<Passive>().Count());
    }
}
