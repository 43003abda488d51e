/*
 * Drives spell, projectile, pickup and dodge code through a simulated frame loop and checks the
 * damage, movement and spawned objects that result. Each test builds its scene from bare
 * GameObjects, using the local Mob and Box helpers and the Player, Spell and Host helpers
 * inherited from World. It calls Host.Step once before casting so that newly added components have
 * run before anything is hit. It then asserts on HP, state, position and what exists in the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PhysicsJobsTests : World
{
    /// <summary>
    /// Creates a spider mob at (x, y) from a bare GameObject with a sprite renderer, a 2D nav agent
    /// and a circle collider. The tests rely on it starting at 100 HP.
    /// </summary>
    static SpiderController Mob(float x, float y = 0)
    {
        var go = new GameObject("Spider", typeof(SpriteRenderer), typeof(NavMeshAgent2D), typeof(CircleCollider2D));
        go.transform.position = new Vector3(x, y, 0);
        return go.AddComponent<SpiderController>();
    }

    /// <summary>
    /// Builds a w by h sprite on a blank texture. The pivot is vertically centred, and pivotX 1
    /// puts the pivot at the right edge, so the sprite extends backwards from it.
    /// </summary>
    static Sprite Box(int w, int h, float pivotX)
        => Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(pivotX, 0.5f));

    [Fact]
    public void MeleeSpellHitsMobsWithinRangeAndAngleSkipsTheCasterAndRecoloursOthers()
    {
        var player = Player(Vector3.zero);
        var pc = player.GetComponent<PlayerController>();
        // The mob at 30 lies inside the 50 range along the aim. The mob at -20 lies behind the
        // caster, outside the 90 degree cone.
        SpiderController hit = Mob(30), behind = Mob(-20);
        // A HitTest object inside the cone that is not a mob. It should only be recoloured.
        var post = new GameObject("Post", typeof(HitTest), typeof(BoxCollider2D));
        post.transform.position = new Vector3(30, 10, 0);
        Host.Step();
        var swipe = Spell<MeleeSpellBase>("Swipe", range: 50, cost: 10);
        swipe.Angle = 90;
        swipe.Damage = 20;
        swipe.UseSpriteCollision = false;
        swipe.Use(player.transform, new Vector2(30, 0));
        // 100 HP minus Damage 20 gives 80. The player loses the cost of 10 and drops from 100 to
        // 90.
        Assert.Equal(80, hit.HP);
        Assert.Equal(MobController.State.Flinch, hit.state);
        Assert.Equal(100, behind.HP);
        Assert.Equal(90, pc.HP);
        Assert.NotEqual(Color.white, post.GetComponent<SpriteRenderer>().color);
        // An enemy's swipe spares the enemy but hurts the player.
        swipe.Use(behind.transform, new Vector2(30, 0));
        // Cast from -20 towards +x, the player at 0 is 20 away and takes 20 (90 to 70). The mob at
        // 30 is left at 80 because it is on the caster's side.
        Assert.Equal(80, hit.HP);
        Assert.Equal(70, pc.HP);
        // The old spell base counts only mob hits toward MaxNumHits.
        var old = ScriptableObject.CreateInstance<OldCast>();
        old.Damage = 20; old.MaxNumHits = 1;
        // The player and the post come before the mob in the hit list. With MaxNumHits 1, the mob
        // is still damaged (80 to 60) only if non-mob hits are not counted.
        old.Hits = new[] { player, post, hit.gameObject }.Select(g => g.GetComponent<Collider2D>()).ToArray();
        old.Use(pc, new Vector2(30, 0));
        Assert.Equal(60, hit.HP);
    }

    /// <summary>
    /// Replaces the physics query with a fixed list so the order of hits is controlled.
    /// </summary>
    class OldCast : AttackSpellBase
    {
        public Collider2D[] Hits;
        protected override Collider2D[] PhysCast(Transform caster, Vector2 target) => Hits;
    }

    [Fact]
    public void ProjectileTravelsFromSpawnOffsetHitsTheMobItMeetsAndIsRemovedPastRange()
    {
        var player = Player(Vector3.zero);
        var mob = Mob(60);
        Host.Step();
        var bolt = Spell<ProjectileSpellBase>("Bolt", range: 100);
        bolt.Speed = 5;
        bolt.Damage = 20;
        bolt.Sprites = new[] { Box(8, 8, 0.5f) };
        bolt.Use(player.transform, new Vector2(50, 0));
        var p = GameObject.Find("Bolt Projectile");
        // The projectile appears 32 units ahead of the caster rather than at its centre.
        Assert.Equal(32, p.transform.position.x, 3);
        Host.Step(10);
        // Ten steps move it from 32 to 82, which is 5 per step and matches Speed 5. On the way it
        // passes the mob at 60.
        Assert.Equal(82, p.transform.position.x, 3);
        Assert.Equal(80, mob.HP);
        Host.Run(0.5f);
        Assert.True(p == null);
        // HP stays at 80 after the projectile is gone, so the mob was damaged once.
        Assert.Equal(80, mob.HP);
    }

    [Fact]
    public void VialPickupTouchedByThePlayerFillsAVialAndIsRemoved()
    {
        var player = Player(Vector3.zero);
        var pickup = new GameObject("Vial Pickup", typeof(SpriteRenderer), typeof(CircleCollider2D));
        pickup.transform.position = new Vector3(40, 0, 0);
        pickup.GetComponent<CircleCollider2D>().isTrigger = true;
        pickup.AddComponent<VialPickup>();
        // Holding D for one second walks the player into the trigger at x 40.
        Host.Press(KeyCode.D);
        Host.Run(1);
        Assert.Equal(1, player.GetComponent<VialManager>().FullVials);
        Assert.True(pickup == null);
    }

    [Fact]
    public void DodgeStopsBufferDistBeforeAnEdgeWallAndLeavesBloodPoolsAtBothEnds()
    {
        var player = Player(Vector3.zero);
        // Cooldown 0 lets the dodge fire on the first Space press.
        player.AddComponent<CombatTeleport>().Cooldown = 0;
        Host.AddResource("Blood Pool", Host.MakePrefab(new GameObject("Blood Pool")));
        // A crate nearer than PhaseDist is dodged through.
        new GameObject("Crate", typeof(BoxCollider2D)).transform.position = new Vector3(30, 0, 0);
        var wall = new GameObject("Wall", typeof(EdgeCollider2D));
        wall.transform.position = new Vector3(100, 0, 0);
        wall.GetComponent<EdgeCollider2D>().points = new[] { new Vector2(0, -50), new Vector2(0, 50) };
        // A step before input so the colliders are registered before the dodge looks for walls.
        Host.Step();
        Host.Press(KeyCode.D);
        Host.Press(KeyCode.Space);
        Host.Step();
        // The wall is at 100, so stopping at 90 leaves a 10 unit gap. The crate at 30 did not stop
        // the dodge.
        Assert.Equal(90, player.transform.position.x, 3);
        var pools = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Blood Pool(Clone)")
            .Select(t => t.position.x).OrderBy(x => x).ToArray();
        Assert.Equal(2, pools.Length);
        Assert.InRange(pools[0], 0, 1);
        // One pool is left near the start (0 to 1) and one at the landing point (90).
        Assert.Equal(90, pools[1], 3);
    }

    [Fact]
    public void SpriteCollisionSpellHitsAMobOnceThroughItsAnimatedCollider()
    {
        var player = Player(Vector3.zero);
        var mob = Mob(30);
        Host.Step();
        var slash = Spell<MeleeSpellBase>("Slash");
        slash.Damage = 20;
        // The blade reaches the mob, the nub leaves it, the blade meets it again.
        Sprite blade = Box(60, 10, 1), nub = Box(4, 4, 0.5f);
        // Three frames: the long blade reaches the mob at 30, the small nub pulls back off it, and
        // the blade overlaps it again. Ending at 80 rather than 60 shows that the repeat overlap
        // is not counted.
        slash.Sprites = new[] { blade, nub, blade };
        slash.Use(player.transform, new Vector2(30, 0));
        Host.Run(0.5f);
        Assert.Equal(80, mob.HP);
    }
}
