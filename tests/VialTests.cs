/*
 * Checks that two 60-blood additions fill one vial with no blood left over, and that a vial is
 * spent only when the player is missing health.
 */
using UnityEngine;
using Xunit;

public class VialTests : World
{
    [Fact]
    public void AddBloodFillsAVialAndUseVialHealsButNotAtFullHealth()
    {
        var player = Player(Vector3.zero);
        Host.Step();
        var vials = player.GetComponent<VialManager>();
        var pc = player.GetComponent<PlayerController>();
        vials.AddBlood(60);
        Assert.Equal(0, vials.FullVials);
        vials.AddBlood(60);
        Assert.Equal(1, vials.FullVials);
        Assert.Equal(0, vials.Blood);
        // At full health, using a vial does not consume it.
        vials.UseVial();
        Assert.Equal(1, vials.FullVials);
        pc.ModHealth(-50);
        vials.UseVial();
        Assert.Equal(0, vials.FullVials);
        Assert.Equal(100, pc.HP);
    }
}
