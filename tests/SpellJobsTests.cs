/*
 * Checks each spell type by casting it through Spell or Shot and asserting the health, movement,
 * navigation agents and spawned objects that result. The constructor runs before every test and
 * sets up the shared pieces: a SceneController that allows 50 blood pools, a Blood Pool prefab of
 * radius 24 whose physics holds a table with a PoolAttack area spell, and a slimePool prefab of
 * radius 32. Both prefabs are registered as resources. Mobs start at 100 health, so each expected
 * value below is 100 less the spell's cost and damage.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class SpellJobsTests : World
{
    static readonly Sprite Frame = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 32, 32), new Vector2(.5f, .5f));
    readonly GameObject poolPrefab;

    public SpellJobsTests()
    {
        new GameObject("Scene", typeof(SceneController)).GetComponent<SceneController>().maxNumBloodPools = 50;
        // The pool spike test expects this 15 damage on an enemy standing on a spiked pool.
        var spike = Spell<AoESpellBase>("PoolAttack", 0, 0);
        spike.Radius = 30; spike.Damage = 15; spike.UseSpriteCollision = false;
        var table = ScriptableObject.CreateInstance<NewSpellTable>();
        table.Spells.Add(spike);
        poolPrefab = Prefab("Blood Pool", 24);
        var bp = poolPrefab.AddComponent<BloodPoolPhysics>();
        // The spellsTable must hold PoolAttack for the pool spike test.
        bp.MaxSpeedMod = -50; bp.spellsTable = table;
        poolPrefab.AddComponent<BloodPoolController>();
        var sp = Prefab("slimePool", 32).AddComponent<SlimePoolController>();
        // A stayTime of 1 plus a fadeTime of 1 lets the spit test see a half-faded pool and later
        // no pool at all.
        sp.AccelerationMod = -1800; sp.MaxSpeedMod = -80; sp.stayTime = 1; sp.fadeTime = 1;
    }

    static GameObject Prefab(string path, float radius)
    {
        var go = Host.MakePrefab(new GameObject(path));
        go.AddComponent<SpriteRenderer>().sprite = Frame;
        var c = go.AddComponent<CircleCollider2D>();
        c.radius = radius; c.isTrigger = true;
        Host.AddResource(path, go);
        return go;
    }

    /// <summary>
    /// Blood pools are triggers of radius 24, so an aim counts as on a pool when it is within 24
    /// units of the pool's centre. The trap and teleport tests use this.
    /// </summary>
    GameObject Pool(float x, float y = 0) => Object.Instantiate(poolPrefab, new Vector3(x, y), Quaternion.identity);

    static GameObject Enemy(float x, float y = 0)
    {
        var go = new GameObject("Enemy", typeof(SpriteRenderer), typeof(NavMeshAgent2D), typeof(CircleCollider2D), typeof(SpiderController));
        go.transform.position = new Vector3(x, y);
        go.GetComponent<CircleCollider2D>().radius = 8;
        go.GetComponent<EnemyController>().AreaOfAwareness = 8;
        return go;
    }

    static T Shot<T>(string name, float range, float cost, float damage, float speed) where T : ProjectileSpellBase
    {
        var s = Spell<T>(name, range, cost);
        s.Sprites = new[] { Frame };
        s.Damage = damage; s.Speed = speed;
        return s;
    }

    static float HP(GameObject go) => go.GetComponent<MobController>().HP;
    static NavMeshAgent2D Nav(GameObject go) => go.GetComponent<NavMeshAgent2D>();
    /// <summary>
    /// Null means the first AudioSource found has recorded no clip.
    /// </summary>
    static object Heard() => Object.FindObjectOfType<AudioSource>().lastOneShot;

    [Fact]
    public void CastingChargesThePlayerBloodPlaysTheSoundAndShowsTheSpellWhileOthersCastFree()
    {
        var p = Player(Vector3.zero);
        var e = Enemy(100);
        Host.Step();
        var pc = p.GetComponent<PlayerController>();
        var s = Spell<ImmunitySpellBase>("Ward", 0, 30);
        s.Sound = new AudioClip();
        s.SpellType = MobController.State.Channel;
        // With health equal to the 30 cost, the cast is refused: no health is taken, no sound
        // plays, no Ward object appears and the state stays Idle.
        pc.HP = 30;
        s.Use(p.transform, Vector2.right);
        Assert.Equal(30, pc.HP);
        Assert.Null(Heard());
        Assert.Null(GameObject.Find("Ward"));
        Assert.Equal(MobController.State.Idle, pc.state);
        // One point above the cost is enough. 31 less 30 leaves 1, and the cast plays its sound
        // and enters Channel.
        pc.HP = 31;
        s.Use(p.transform, Vector2.right);
        Assert.Equal(1, pc.HP);
        Assert.Same(s.Sound, Heard());
        Assert.Equal(MobController.State.Channel, pc.state);
        Assert.NotNull(GameObject.Find("Ward"));
        // An enemy casts for free. Its health stays at 100 and it shows Walk rather than the
        // spell's Channel state, while a second Immunity appears.
        s.Use(e.transform, Vector2.zero);
        Assert.Equal(100, HP(e));
        Assert.Equal(MobController.State.Walk, e.GetComponent<MobController>().state);
        Assert.Equal(2, Object.FindObjectsOfType<Immunity>().Length);
    }

    [Fact]
    public void BeamHitsEverythingAlongTheRayWithinRange()
    {
        var p = Player(Vector3.zero);
        // Aimed along +x with range 100, the beam hits the enemies at 40 and 90 for 25 each. The
        // enemy at 130 is past the range and the one at (40, 40) is off the ray.
        var hit = new[] { Enemy(40), Enemy(90), Enemy(130), Enemy(40, 40) };
        Host.Step();
        var s = Spell<BeamSpellBase>("Beam", 100, 10);
        s.Damage = 25; s.UseSpriteCollision = false;
        s.Use(p.transform, new Vector2(50, 0));
        Assert.Equal(new[] { 75f, 75f, 100f, 100f }, hit.Select(HP));
        Assert.Equal(90, HP(p));
    }

    [Fact]
    public void AreaSpellHitsAroundTheTargetAndTheBossWaveRemovesBloodPoolsThere()
    {
        var p = Player(Vector3.zero);
        var at = Enemy(200);
        var near = Enemy(30);
        Host.Step();
        var s = Spell<AoESpellBase>("Burst", 50, 10);
        s.Radius = 20; s.Damage = 25; s.UseSpriteCollision = false;
        // The aimed point at 200 lies beyond Range 50, yet the enemy there loses 25. The enemy at
        // 30 is 170 units away and outside radius 20.
        s.Use(p.transform, new Vector2(200, 0));
        Assert.Equal(75, HP(at));
        Assert.Equal(100, HP(near));
        var pool = Pool(0);
        var far = Pool(100);
        var w = Spell<BossWaveSpell>("Wave", 300, 0);
        w.Radius = 30; w.Damage = 20; w.UseSpriteCollision = false;
        // The wave is centred on zero. The pool there is removed, the pool at 100 lies outside
        // radius 30, and the player at the origin takes 20, so 90 becomes 70.
        w.Use(at.transform, Vector2.zero);
        Host.Step();
        // A destroyed Unity object converts to false, so this checks that the pool at 0 was
        // removed.
        Assert.False(pool);
        Assert.True(far);
        Assert.Equal(70, HP(p));
    }

    [Fact]
    public void BossHandPoolPinsItsVictimsThenLeavesABloodPool()
    {
        var boss = Enemy(0);
        var victim = Enemy(100);
        var p = Player(new Vector3(100, 15));
        Host.Step();
        var s = Spell<BossHandPoolSpell>("Hand", 300, 0);
        s.Radius = 30; s.Damage = 20; s.UseSpriteCollision = false;
        // The hand at (100, 0) with radius 30 reaches both the victim and the player at (100, 15).
        // The test expects the victim pinned at speed 0 and unhurt, and the player down 20.
        s.Use(boss.transform, new Vector2(100, 0));
        Host.Step();
        Assert.Equal(0, Nav(victim).speed);
        Assert.Equal(80, HP(p));
        Assert.Equal(100, HP(victim));
        // No pool exists 1.5 seconds in. By 2.1 seconds the victim's speed is back to 3.5, a pool
        // sits at the hand's centre and the hand is gone.
        Host.Run(1.5f);
        Assert.Null(Object.FindObjectOfType<BloodPoolPhysics>());
        Host.Run(0.6f);
        Assert.Equal(3.5f, Nav(victim).speed);
        Assert.Equal(new Vector3(100, 0), Object.FindObjectOfType<BloodPoolPhysics>().transform.position);
        Assert.Null(Object.FindObjectOfType<BossHandPool>());
    }

    [Fact]
    public void TrapPoolMarksOnlyThePoolUnderTheTarget()
    {
        var p = Player(Vector3.zero);
        var under = Pool(100).GetComponent<BloodPoolPhysics>();
        var other = Pool(200).GetComponent<BloodPoolPhysics>();
        Host.Step();
        var s = Spell<TrapPool>("Trap", 300, 10);
        s.UseSpriteCollision = false;
        // The aim at (110, 0) is 10 units from the pool at 100, inside its radius of 24, and 90
        // units from the pool at 200.
        s.Use(p.transform, new Vector2(110, 0));
        Assert.True(under.TrapPool);
        Assert.False(other.TrapPool);
        Assert.Equal(90, HP(p));
    }

    [Fact]
    public void PlayerWallTurnsOffTheAgentsItMeetsDamagesEnemiesAndTurnsThemBackOnAtRange()
    {
        var p = Player(Vector3.zero);
        var e = Enemy(250);
        var crate = new GameObject("Crate", typeof(HitTest), typeof(BoxCollider2D));
        crate.transform.position = new Vector3(150, 0);
        Host.Step();
        var s = Shot<WallSpell>("Wall", 200, 10, 30, 400);
        s.Use(p.transform, new Vector2(100, 0));
        // At speed 400 the 200 range takes 0.5 seconds, so this check falls just before the wall
        // ends and the next one, 0.1 seconds later, just after. By now the crate's colour is still
        // white and the enemy has lost 30 with its agent off.
        Host.Run(0.45f);
        Assert.Equal(Color.white, crate.GetComponent<SpriteRenderer>().color);
        Assert.False(Nav(e).enabled);
        Assert.Equal(70, HP(e));
        Assert.Equal(90, HP(p));
        Host.Run(0.1f);
        Assert.Null(Object.FindObjectOfType<WallProj>());
        Assert.True(Nav(e).enabled);
    }

    [Fact]
    public void EnemyWallLeavesAgentsOnAndNeverHurtsThePlayer()
    {
        var caster = Enemy(0);
        var other = Enemy(100, 20);
        var p = Player(new Vector3(100, -20));
        Host.Step();
        Shot<WallSpell>("Wall", 200, 0, 30, 400).Use(caster.transform, new Vector2(100, 0));
        // At speed 400 the wall has covered 80 of its 200 units by 0.2 seconds, so it still
        // exists. A wall cast by an enemy leaves the other enemy's agent on and hurts neither that
        // enemy nor the player.
        Host.Run(0.2f);
        Assert.NotNull(Object.FindObjectOfType<WallProj>());
        Assert.True(Nav(other).enabled);
        Assert.Equal(100, HP(other));
        Assert.Equal(100, HP(p));
    }

    [Fact]
    public void WallAttackPushesBodiesAwayFromItAndHitsMobs()
    {
        var p = Player(Vector3.zero);
        var e = Enemy(60, 30);
        Host.Step();
        var s = Shot<WallSpell>("Wall", 100, 0, 30, 4);
        s.Use(p.transform, new Vector2(-100, 0)); // a cast sets the caster ForEachMob reads
        var w = new GameObject("Wall Attack", typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(WallAttack));
        w.GetComponent<BoxCollider2D>().size = new Vector2(64, 64);
        w.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // The 64 by 64 wall starts at (45, 0) facing right and reaches the enemy at (60, 30). The
        // test expects that enemy to lose 30 and be pushed up past y 31.
        w.GetComponent<WallAttack>().Launch(s, new Vector2(45, 0), Vector2.right, p.GetComponent<MobController>());
        Host.Run(0.2f);
        Assert.Equal(70, HP(e));
        Assert.True(e.transform.position.y > 31);
        Host.Run(0.5f);
        Assert.False(w);
    }

    [Fact]
    public void BloodClawPullsTheHitEnemyToThePlayer()
    {
        var p = Player(Vector3.zero);
        var e = Enemy(150);
        Host.Step();
        Shot<BloodClawSpell>("Claw", 200, 10, 0, 10).Use(p.transform, new Vector2(150, 0));
        // After one second the claw has hit the enemy at 150 and dragged it toward the player to
        // between 50 and 75 with its agent off. The agent is on again 1.5 seconds later.
        Host.Run(1);
        Assert.Null(Object.FindObjectOfType<BloodClaw>());
        Assert.InRange(e.transform.position.x, 50, 75);
        Assert.False(Nav(e).enabled);
        Host.Run(1.5f);
        Assert.True(Nav(e).enabled);
    }

    [Fact]
    public void EnemyClawPullsThePlayerToItAndAClawOnAWallPullsTheCasterThere()
    {
        var p = Player(Vector3.zero);
        var e = Enemy(150);
        var wall = new GameObject("Walls", typeof(TilemapCollider2D));
        wall.transform.position = new Vector3(0, 150);
        wall.transform.localScale = new Vector3(400, 10, 1);
        Host.Step();
        var s = Shot<BloodClawSpell>("Claw", 200, 10, 0, 10);
        // Cast by the enemy with a zero aim, the claw pulls the player to between 75 and 100 while
        // the caster stays at 150.
        s.Use(e.transform, Vector2.zero);
        Host.Run(1);
        Assert.InRange(p.transform.position.x, 75, 100);
        Assert.Equal(150, e.transform.position.x, 1);
        // The aim is 100 units above the player, toward the 400-wide wall at y 150. The claw pulls
        // the caster itself up to between 60 and 100.
        s.Use(p.transform, p.transform.position + new Vector3(0, 100));
        Host.Run(1);
        Assert.InRange(p.transform.position.y, 60, 100);
    }

    [Fact]
    public void SlimeSpitLeavesAPoolOnTheHitThatSlowsThePlayerAndFades()
    {
        var e = Enemy(0);
        var p = Player(new Vector3(100, 0));
        Host.Step();
        var s = Shot<SlimeSpit>("Spit", 300, 0, 5, 200);
        s.SpawnOffset = 40;
        s.Use(e.transform, new Vector2(100, 0));
        // After 0.4 seconds the spit has hit the player at 100 for 5 and left a slime pool between
        // 60 and 76.
        Host.Run(0.4f);
        Assert.Null(Object.FindObjectOfType<SlimeProjectile>());
        var pool = Object.FindObjectOfType<SlimePoolController>();
        Assert.InRange(pool.transform.position.x, 60, 76);
        Assert.Equal(95, HP(p));
        // Holding D for half a second moves the slowed player only 1 to 10 units.
        Host.Press(KeyCode.D);
        Host.Run(0.5f);
        Host.Release(KeyCode.D);
        Assert.InRange(p.transform.position.x, 101, 110);
        Host.Run(0.5f);
        Assert.InRange(pool.GetComponent<SpriteRenderer>().color.a, 0.1f, 0.9f);
        Host.Run(1);
        Assert.False(pool);
        s.Range = 100;
        // Aimed upward with nothing in its path, the spit leaves its pool between 140 and 145.
        // That range matches the 40 spawn offset plus the 100 range.
        s.Use(e.transform, new Vector2(0, 100));
        Host.Run(1);
        Assert.InRange(Object.FindObjectOfType<SlimePoolController>().transform.position.y, 140, 145);
    }

    [Fact]
    public void SlimePoolCreatorTrailsPoolsUpToItsCap()
    {
        var e = Enemy(0);
        e.AddComponent<SlimePoolCreator>().maxSlimePools = 2;
        Host.Step();
        // The enemy moves to 15, 30, 45 and 60 with one step at each. Only the pools at 30 and 60
        // remain, within the cap of 2, and each has the enemy as its parent.
        for (int i = 1; i < 5; i++)
        {
            e.transform.position = new Vector3(15 * i, 0);
            Host.Step();
        }
        var pools = Object.FindObjectsOfType<SlimePoolController>();
        Assert.Equal(new[] { 30f, 60f }, pools.Select(q => (float)System.Math.Round(q.transform.position.x)));
        Assert.All(pools, q => Assert.Same(e, q.parent));
    }

    [Fact]
    public void LeechDashesAtThePlayerDrainsBloodBySizeHealsAndGrowsWithAnimatorSwaps()
    {
        var l = new GameObject("Leech", typeof(SpriteRenderer), typeof(Animator), typeof(NavMeshAgent2D), typeof(CircleCollider2D), typeof(LeechController), typeof(AnimatorControllerBasic));
        l.GetComponent<CircleCollider2D>().radius = 8;
        var lc = l.GetComponent<LeechController>();
        lc.AreaOfAwareness = 8; lc.leechMdCount = 2; lc.leechLgCount = 3;
        // The controllers are kept in order so the loop can check the medium swap after the second
        // hit and the large swap after the third, matching leechMdCount 2 and leechLgCount 3.
        var sizes = new[] { lc.leechMdAnimator = new RuntimeAnimatorController(), lc.leechLgAnimator = new RuntimeAnimatorController() };
        var p = Player(new Vector3(60, 0));
        Host.Step();
        lc.HP = 50;
        var s = Shot<Leech>("Leech", 100, 0, 5, 100);
        s.Healing = 10;
        s.Use(l.transform, p.transform.position);
        Host.Step();
        Assert.False(Nav(l).enabled);
        // The dash moves at the shot speed of 100 toward the player at (60, 0) with the agent off.
        // The first hit takes 5 from the player and heals the leech by 10, from 50 to 60.
        Assert.Equal(new Vector2(100, 0), l.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(new[] { 95f, 60f }, new[] { HP(p), lc.HP });
        Assert.Equal(new Vector3(60, 0), Object.FindObjectOfType<BloodPoolController>().transform.position);
        for (int i = 0; i < 2; i++)
        {
            s.Use(l.transform, p.transform.position);
            Host.Step();
            Assert.Same(sizes[i], l.GetComponent<Animator>().runtimeAnimatorController);
        }
        // The two later hits take 25 more from the player, more than the base 5 each, while
        // healing stays at 10 per hit, from 60 to 80. Each hit left a blood pool, three in all.
        Assert.Equal(new[] { 70f, 80f }, new[] { HP(p), lc.HP });
        Assert.Equal(3, Object.FindObjectsOfType<BloodPoolController>().Length);
        Host.Run(1);
        Assert.InRange(l.transform.position.x, 56, 62);
        Assert.True(Nav(l).enabled);
        Assert.Null(Object.FindObjectOfType<LeechAttack>());
    }

    [Fact]
    public void ImmunityHoldsTheCastersHealthForTwoSeconds()
    {
        var p = Player(Vector3.zero);
        Host.Step();
        var pc = p.GetComponent<PlayerController>();
        Spell<ImmunitySpellBase>("Ward", 0, 10).Use(p.transform, Vector2.zero);
        // Casting costs 10, leaving 90, and the Immunity holds that value against the 50 damage.
        pc.ModHealth(-50);
        Host.Step();
        Assert.Equal(90, pc.HP);
        Host.Run(2);
        // Once 2 seconds have passed the same damage takes 90 down to 40.
        pc.ModHealth(-50);
        Host.Step();
        Assert.Equal(40, pc.HP);
        Assert.Null(Object.FindObjectOfType<Immunity>());
    }

    [Fact]
    public void MonoSpellAddsTheNamedBehaviourUnderTheCasterEmptySpellCastsNothingSquidKidNeedsAPool()
    {
        var p = Player(Vector3.zero);
        Host.Step();
        var m = Spell<MonoSpell>("Trail", 0, 10);
        m.MonoBehaviour = "SlimePoolCreator";
        m.Use(p.transform, new Vector2(5, 0));
        var t = Object.FindObjectOfType<SlimePoolCreator>().transform;
        // The behaviour goes on a child named after it under the caster, with the aim (5, 0) as
        // its local position. No health is taken despite the cost of 10.
        Assert.Equal(new[] { "SlimePoolCreator", "Player" }, new[] { t.name, t.parent.name });
        Assert.Equal(new Vector3(5, 0), t.localPosition);
        Assert.Equal(100, HP(p));
        m.MonoBehaviour = "NoSuchBehaviour";
        Assert.Throws<System.TypeLoadException>(() => m.Use(p.transform, Vector2.zero));
        var empty = Spell<EmptySpell>("Empty", 0, 10);
        empty.Sound = new AudioClip();
        empty.Use(p.transform, Vector2.zero);
        Assert.NotSame(empty.Sound, Heard());
        var squid = Spell<SquidKid>("Squid", 0, 10);
        // With no blood pool present the squid cast takes no health. Once a pool lies at the
        // player's feet and two steps pass, it costs 10.
        squid.Use(p.transform, Vector2.zero);
        Assert.Equal(100, HP(p));
        Pool(0);
        Host.Step(2);
        squid.Use(p.transform, Vector2.zero);
        Assert.Equal(90, HP(p));
    }

    [Fact]
    public void PoolSpikeSpikesThePoolsInReachOnlyWhenOneIsNear()
    {
        var p = Player(Vector3.zero);
        var e = Enemy(60);
        Host.Step();
        var s = Spell<SpellPoolSpike>("Spike", 0, 10);
        s.radius = 80;
        // With no pool in reach the spike costs nothing. With pools at 60 and 150 and radius 80,
        // it costs 10, the enemy on the near pool takes the table's 15, and only the near pool is
        // used up.
        s.Use(p.transform, Vector2.zero);
        Assert.Equal(100, HP(p));
        var near = Pool(60);
        var far = Pool(150);
        Host.Step();
        s.Use(p.transform, Vector2.zero);
        Assert.Equal(90, HP(p));
        Host.Run(0.8f);
        Assert.Equal(85, HP(e));
        Host.Run(1.5f);
        Assert.False(near);
        Assert.True(far);
    }

    [Fact]
    public void PoolTeleportMovesFromAPoolToThePoolUnderTheTarget()
    {
        var p = Player(Vector3.zero);
        var s = Spell<PoolTeleport>("Blink", 300, 10);
        s.particleEffect = Host.MakePrefab(new GameObject("Sparks"));
        s.particleEffect.AddComponent<ParticleSystem>();
        Host.Step();
        // With no pools the teleport leaves the player at the origin. Once pools stand at 0 and
        // 200, an aim at 100 is on neither and changes nothing. An aim at 210 is 10 from the pool
        // at 200 and moves the player there, and 20 health is gone by the end.
        s.Use(p.transform, new Vector2(200, 0));
        Assert.Equal(Vector3.zero, p.transform.position);
        Assert.Equal(100, HP(p));
        Pool(0);
        Pool(200);
        Host.Step(2);
        s.Use(p.transform, new Vector2(100, 0));
        Assert.Equal(Vector3.zero, p.transform.position);
        s.Use(p.transform, new Vector2(210, 0));
        Assert.Equal(new Vector3(210, 0), p.transform.position);
        Assert.Equal(80, HP(p));
    }

    static GameObject Charger()
    {
        var go = new GameObject("Deer", typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(NavMeshAgent2D), typeof(CircleCollider2D), typeof(SpiderController));
        // A solid 20 by 20 box body plus a trigger circle, with the agent switched off before any
        // charge.
        go.GetComponent<PolygonCollider2D>().points = new[] { new Vector2(-10, -10), new Vector2(10, -10), new Vector2(10, 10), new Vector2(-10, 10) };
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        Nav(go).enabled = false;
        return go;
    }

    [Fact]
    public void ChargeCarriesTheCasterHitsAndPushesThePlayerAndLeavesABloodPool()
    {
        var c = Charger();
        var p = Player(new Vector3(200, 0));
        Host.Step();
        var s = Spell<Charge>("Charge", 300, 0);
        s.Speed = 5; s.Damage = 20; s.UseSpriteCollision = false;
        s.Use(c.transform, new Vector2(1000, 0));
        Host.Run(0.5f);
        Assert.Equal("ChargeBall", c.transform.parent.name);
        Assert.InRange(c.transform.position.x, 100, 150);
        Host.Run(1);
        // By 1.5 seconds the player at 200 has taken 20 and been pushed past 210. A blood pool
        // lies at the caster's stopped position, which no longer changes.
        Assert.Equal(80, HP(p));
        Assert.True(p.transform.position.x > 210);
        float x = c.transform.position.x;
        Assert.InRange(Object.FindObjectOfType<BloodPoolController>().transform.position.x, x - 1, x + 1);
        Host.Run(0.2f);
        Assert.Equal(x, c.transform.position.x);
    }

    [Fact]
    public void ChargeReleasesTheCasterAtAWall()
    {
        var c = Charger();
        new GameObject("Rock", typeof(BoxCollider2D)).transform.position = new Vector3(100, 0);
        Host.Step();
        var s = Spell<Charge>("Charge", 300, 0);
        s.Speed = 5; s.UseSpriteCollision = false;
        // The rock at 100 ends the charge. The caster loses its parent, the attack object is
        // destroyed, and the caster stops between 85 and 95, short of the rock given its 20-wide
        // box.
        s.Use(c.transform, new Vector2(200, 0));
        Host.Run(1);
        Assert.Null(c.transform.parent);
        Assert.Null(Object.FindObjectOfType<ChargeAttack>());
        Assert.InRange(c.transform.position.x, 85, 95);
    }
}
