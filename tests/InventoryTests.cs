/*
 * Tests the player's NewInventory: which slot an added spell takes, how selection skips empty
 * slots, the empty-spell fallback and per-slot cooldown.
 */
using UnityEngine;
using Xunit;

public class InventoryTests : World
{
    [Fact]
    public void AddSpellFillsTheLowestEmptySlotAndSelectionSkipsEmptySlots()
    {
        var inv = Player(Vector3.zero).GetComponent<NewInventory>();
        var a = Spell<MeleeSpellBase>("A");
        var b = Spell<MeleeSpellBase>("B");
        Assert.Equal(0, inv.AddSpell(a));
        Assert.Equal(1, inv.AddSpell(b));
        Assert.True(inv.SpellExists(b));
        // With slots 0 and 1 filled, asking for 2 wraps to 0 and asking for -1 gives 1, the last
        // filled slot.
        inv.SelectedIndex = 2;
        Assert.Equal(0, inv.SelectedIndex);
        inv.SelectedIndex = -1;
        Assert.Equal(1, inv.SelectedIndex);
        // The same spell may fill several slots; once slots 2 and 3 hold it, a fifth add finds no
        // slot and returns -1.
        Assert.Equal(2, inv.AddSpell(a));
        inv.AddSpell(a);
        Assert.Equal(-1, inv.AddSpell(a));
    }

    [Fact]
    public void EmptySlotFallsBackToTheEmptySpell()
    {
        var inv = Player(Vector3.zero).GetComponent<NewInventory>();
        inv.EmptySpell = Spell<EmptySpell>("Empty");
        Assert.Same(inv.EmptySpell, inv.SelectedSpell);
    }

    [Fact]
    public void UseSelectedSpellKeepsAPerSlotCooldown()
    {
        var player = Player(Vector3.zero);
        Host.Step();
        var inv = player.GetComponent<NewInventory>();
        var pc = player.GetComponent<PlayerController>();
        inv.AddSpell(Spell<MeleeSpellBase>("Swipe", range: 50, cost: 10));
        Host.MoveMouse(new Vector3(Screen.width / 2f + 30, Screen.height / 2f, 0));
        new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
        Host.Run(1);
        // The first cast costs 10 HP; the second, straight after, is held back by the cooldown;
        // after 0.6 s the slot casts again.
        inv.UseSelectedSpell();
        Assert.Equal(90, pc.HP, 3);
        inv.UseSelectedSpell();
        Assert.Equal(90, pc.HP, 3);
        Host.Run(0.6f);
        inv.UseSelectedSpell();
        Assert.Equal(80, pc.HP, 3);
    }
}
