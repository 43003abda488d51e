/*
 * Runs movement, health, spell, spawning, boss and blood pool behaviour through the simulated
 * frames of the World base and checks positions, speeds, health and which objects still exist.
 * Small builders make plain objects, trigger boxes, enemy bodies, cameras, spell tables and the
 * Blood Pool prefab, which is also registered as a resource. Boss tests build their arenas through
 * Load, which registers a scene builder, queues an additive load and steps once so the scene
 * exists before the test goes on. Most health asserts are exact values that follow from the
 * damages, costs and intervals each test sets.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MobJobsTests : World
{
    static GameObject Obj(string name, Vector3 pos, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.position = pos;
        return go;
    }

    /// <summary>
    /// A box trigger of side size centred on pos, used for rooms, slime, pools and arena sections.
    /// </summary>
    static GameObject Zone(string name, Vector3 pos, float size, params Type[] types)
    {
        var go = Obj(name, pos, types);
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(size, size);
        box.isTrigger = true;
        return go;
    }

    /// <summary>
    /// Speed is read from the rigidbody's velocity, the measure the movement tests assert on.
    /// </summary>
    static float Speed(GameObject go) => go.GetComponent<Rigidbody2D>().velocity.magnitude;

    [Fact]
    public void MoveInputDrivesThePlayerUpToItsSpeedLimitAndFastRunsLeaveATrail()
    {
        var player = Player(Vector3.zero);
        var pm = player.GetComponent<Phys2DMovement>();
        var pc = player.GetComponent<PlayerController>();
        var trail = player.GetComponent<ParticleSystem>();
        // Holding W for 20 frames settles between 60 and 140 units a second, facing up, with the
        // trail off at that speed.
        Host.Press(KeyCode.W);
        Host.Step(20);
        Assert.InRange(Speed(player), 60, 140);
        Assert.True(player.transform.position.y > 20);
        Assert.Equal(new Vector2(0, 1), pc.GetFacingVector());
        Assert.False(trail.enableEmission);
        // Raising the speed limit by 100 takes the speed above 150, which turns the trail on;
        // ResetPhysics brings it back into range.
        pm.ModPhysics(0, 100, 0);
        Host.Step(10);
        Assert.True(Speed(player) > 150);
        Assert.True(trail.enableEmission);
        pm.ResetPhysics();
        Host.Step(10);
        Assert.InRange(Speed(player), 60, 140);
        // Two frames after W is let go the player stands still, the trail is off and the facing
        // keeps its last direction, up.
        Host.Release(KeyCode.W);
        Host.Step(2);
        Assert.Equal(0, Speed(player));
        Assert.False(trail.enableEmission);
        Assert.Equal(new Vector2(0, 1), pc.GetFacingVector());
    }

    [Fact]
    public void PullForceDrawsThePlayerInUntilTheAcceptanceRadius()
    {
        var player = Player(Vector3.zero);
        var anchor = Obj("Anchor", new Vector3(100, 0, 0));
        Host.Step();
        player.GetComponent<Phys2DMovement>().ApplyPullingForce(anchor.transform, 10000, 10, 5);
        Host.Run(1.5f);
        float x = player.transform.position.x;
        // After 1.5 s the player is within 90 to 104 on x, around the anchor at 100, and over the
        // next 0.5 s stays put to one decimal, so the pull has stopped.
        Assert.InRange(x, 90, 104);
        Host.Run(0.5f);
        Assert.Equal(x, player.transform.position.x, 1);
    }

    [Fact]
    public void PlayerHealsEveryIntervalAndSlimeHurtsWhileInside()
    {
        var player = Player(Vector3.zero);
        var pc = player.GetComponent<PlayerController>();
        pc.slimeInterval = 0.5f;
        pc.slimeDamage = 10;
        Host.Step();
        pc.HealAmount = 7;
        pc.ModHealth(-50);
        // One second at HealAmount 7 brings 50 to 57.
        Host.Run(1);
        Assert.Equal(57, pc.HP, 3);
        pc.HealAmount = 0;
        // The slime, 40 wide around the player, does 10 every 0.5 s: within 0.8 s HP goes from 57
        // to 37; moved away, it does no more.
        var slime = Zone("Slime", Vector3.zero, 40, typeof(SpriteRenderer), typeof(SlimePoolController));
        Host.Run(0.8f);
        Assert.Equal(37, pc.HP, 3);
        slime.transform.position = new Vector3(500, 0, 0);
        Host.Run(1);
        Assert.Equal(37, pc.HP, 3);
        // A hit turns the sprite red on the next frame.
        pc.GetHit(-7);
        Host.Step();
        Assert.Equal(Color.red, player.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void ManaOrbRestoresHealthOnceAndStaysAtFullHealth()
    {
        var pc = Player(Vector3.zero).GetComponent<PlayerController>();
        Host.Step();
        var orb = Obj("Orb", Vector3.zero, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(ManaOrb));
        orb.GetComponent<CircleCollider2D>().isTrigger = true;
        Host.Step();
        // At full health the orb leaves HP at 100 and stays.
        Assert.Equal(100, pc.HP);
        // The orb is switched off and on around the loss of 50 HP, so the player overlaps it anew;
        // it then restores 20 (50 to 70), hides its sprite and is gone within 0.5 s.
        orb.SetActive(false);
        pc.ModHealth(-50);
        Host.Step();
        orb.SetActive(true);
        Host.Step();
        Assert.Equal(70, pc.HP);
        Assert.False(orb.GetComponent<SpriteRenderer>().enabled);
        Host.Run(0.5f);
        Assert.True(orb == null);
    }

    /// <summary>
    /// Builds a table of the given spells in order, for inventories, bosses and pools.
    /// </summary>
    static NewSpellTable Table(params NewSpellBase[] spells)
    {
        var table = ScriptableObject.CreateInstance<NewSpellTable>();
        table.Spells.AddRange(spells);
        return table;
    }

    static void Camera(Vector3 pos) => Obj("Camera", pos, typeof(Camera)).tag = "MainCamera";

    [Fact]
    public void SpellInventoryHoldsAHotSpellPerBloodTypeCyclesThemAndCoolsEachDownApart()
    {
        var spells = new NewSpellBase[] { Spell<MeleeSpellBase>("A"), Spell<MeleeSpellBase>("B"), Spell<MeleeSpellBase>("AB"), Spell<AoESpellBase>("O"), Spell<MeleeSpellBase>("A2") };
        // Blood types go by index modulo 4: A, B, AB and O get types 0 to 3 and A2 gets 0 again,
        // so the hot spells are the first four and type A's five-slot hot inventory holds spells 0
        // and 4.
        for (int i = 0; i < 5; i++) spells[i].BloodType = (BloodType)(i % 4);
        ((AoESpellBase)spells[3]).Radius = 40;
        spells[1].TargetMode = TargetMode.LineDyanmic;
        spells[2].TargetMode = TargetMode.Range;
        Camera(Vector3.zero);
        // With the camera at the origin, the mouse 30 right of the screen centre is world (30, 0).
        Host.MoveMouse(new Vector3(Screen.width / 2f + 30, Screen.height / 2f, 0));
        var player = Player(Vector3.zero);
        // The player is off while SpellInventory, LineRenderer and TargetingController are added
        // and filled in, so they wake with their fields set.
        player.SetActive(false);
        var inv = player.AddComponent<SpellInventory>();
        inv.SpellTable = Table(spells);
        var line = player.AddComponent<LineRenderer>();
        var tc = player.AddComponent<TargetingController>();
        tc.RangeRenderer = Obj("Range", Vector3.zero, typeof(RegularPolygonRenderer)).GetComponent<RegularPolygonRenderer>();
        tc.AoERenderer = Obj("AoE", Vector3.zero, typeof(RegularPolygonRenderer)).GetComponent<RegularPolygonRenderer>();
        player.SetActive(true);
        Assert.Equal(spells.Take(4), inv.HotSpells);
        Assert.Equal(new[] { spells[0], spells[4], null, null, null }, inv.GetHotInventory(BloodType.A));
        Assert.False(tc.RangeRenderer.gameObject.activeSelf);
        // false steps forward, A to B to AB to O, whose radius is 40; true steps back to AB, whose
        // radius reads 32.
        inv.CycleSelected(false);
        Assert.Same(spells[1], inv.SelectedSpell);
        inv.CycleSelected(false);
        inv.CycleSelected(false);
        Assert.Same(spells[3], inv.SelectedSpell);
        Assert.Equal(40, inv.SelectedRadius);
        inv.CycleSelected(true);
        Assert.Equal(32, inv.SelectedRadius);
        // With AB in Range mode the line is on and ends at (50, 0, 0), beyond the mouse at 30.
        Host.Step(3);
        Assert.True(line.enabled);
        Assert.Equal(new Vector3(50, 0, 0), line.GetPosition(1));
        var pc = player.GetComponent<PlayerController>();
        // Two casts in a row cost 10 once, as the slot then cools down.
        inv.UseSelectedSpell();
        inv.UseSelectedSpell();
        Assert.Equal(90, pc.HP, 3);
        // Stepping back to B, a LineDyanmic spell in another slot, the line ends at the mouse and
        // B casts at once, 90 to 80.
        inv.CycleSelected(true);
        Host.Step();
        Assert.Equal(new Vector3(30, 0, 0), line.GetPosition(1));
        inv.UseSelectedSpell();
        Assert.Equal(80, pc.HP, 3);
        // Back at A no line shows; after 0.6 s the cooldowns are over, and two steps forward to AB
        // cast again, 80 to 70.
        inv.CycleSelected(true);
        Host.Step();
        Assert.False(line.enabled);
        Host.Run(0.6f);
        inv.CycleSelected(false);
        inv.CycleSelected(false);
        inv.UseSelectedSpell();
        Assert.Equal(70, pc.HP, 3);
    }

    /// <summary>
    /// Enemies are counted by the Enemy tag.
    /// </summary>
    static GameObject[] Enemies() => GameObject.FindGameObjectsWithTag("Enemy");

    /// <summary>
    /// A bare prefab tagged Enemy, with no components.
    /// </summary>
    static Transform Bat()
    {
        var bat = Host.MakePrefab(new GameObject("Bat"));
        bat.tag = "Enemy";
        return bat.transform;
    }

    /// <summary>
    /// Destroys the first n tagged enemies outright, without going through their health.
    /// </summary>
    static void Kill(int n) { foreach (var e in Enemies().Take(n)) Object.Destroy(e); }

    [Fact]
    public void SpawnerTopsEnemiesUpToTheMaximumAndFillsAgainOnceTheyAreKilled()
    {
        PoolPrefab();
        var room = Zone("Room", Vector3.zero, 400);
        // The room is off while its SpawningController is set up, so it wakes with wave, points
        // and maximum in place.
        room.SetActive(false);
        var sc = room.AddComponent<SpawningController>();
        var bat = Host.MakePrefab(new GameObject("Bat", typeof(SpriteRenderer), typeof(Animator), typeof(CircleCollider2D), typeof(NavMeshAgent2D)));
        bat.tag = "Enemy";
        bat.AddComponent<EnemyController>().vialDropPercentage = 0;
        bat.AddComponent<AnimatorControllerBasic>();
        sc.EnemyWave = new SpawningController.Wave { enemies = new[] { bat.transform }, spawnRate = 0.1f };
        sc.spawnPoints = new[] { Obj("Spawn", new Vector3(50, 0, 0)).transform };
        sc.routePoints = new[] { sc.spawnPoints[0], Obj("P1", Vector3.zero).transform, Obj("P2", Vector3.one).transform };
        sc.maxNumOfEmemies = 4;
        room.SetActive(true);
        // randomGeneralRoute holds the same route points in some order, so both sides are sorted
        // by name.
        Assert.Equal(sc.routePoints.OrderBy(t => t.name), sc.randomGeneralRoute.OrderBy(t => t.name));
        // With a maximum of 4 and each enemy counting twice, a second of spawning every 0.1 s
        // stops at two enemies.
        Host.Run(1);
        // Each spawned enemy counts once as it spawns and once as it enters the room.
        Assert.Equal((2, 4), (Enemies().Length, sc.enemyCount));
        // Killing both frees their counts: 1.5 s later two living enemies stand again and the
        // count is back at 4.
        foreach (var e in Enemies()) e.GetComponent<MobController>().GetHit(-100);
        Host.Run(1.5f);
        Assert.Equal(2, Enemies().Length);
        Assert.All(Enemies(), e => Assert.False(e.GetComponent<MobController>().isDead));
        Assert.Equal(4, sc.enemyCount);
        // Spawned outside the room, each counts once: one spawn a second, not one a frame below the threshold.
        sc.EnemyWave.spawnRate = 1;
        // At x = 900 the spawn point lies outside the 400 wide room.
        sc.spawnPoints[0].position = new Vector3(900, 0, 0);
        foreach (var e in Enemies()) e.GetComponent<MobController>().GetHit(-100);
        Host.Run(1.5f);
        Assert.Single(Enemies());
    }

    [Fact]
    public void WaveRoomRunsItsWavesOnceEnteredLocksWhenLeftAndUnlocksTheExitWhenCleared()
    {
        // Door index 1 of three; the exit starts unlocked so the test can see it locked and then
        // unlocked again.
        var locks = Obj("Locks", Vector3.zero, typeof(SceneLockManager)).GetComponent<SceneLockManager>();
        locks.doorsUnlocked = new bool[3];
        var exit = Obj("Exit", new Vector3(900, 0, 0), typeof(Doorway)).GetComponent<Doorway>();
        exit.index = 1;
        exit.unlocked = true;
        var room = Zone("Room", Vector3.zero, 200);
        var wc = room.AddComponent<WaveController>();
        var bat = Bat();
        wc.waves = new[] { new WaveController.Wave { enemy = bat, enemyAmount = 2, spawnRate = 10 }, new WaveController.Wave { enemy = bat, enemyAmount = 1, spawnRate = 10 } };
        wc.spawnPoints = new[] { Obj("Spawn", new Vector3(40, 0, 0)).transform };
        wc.timeBetweenWaves = 1;
        wc.WaveNumber = Obj("Wave", Vector3.zero, typeof(Text));
        wc.VictoryMessage = Obj("Victory", Vector3.zero, typeof(Text));
        var victory = wc.VictoryMessage.GetComponent<Text>();
        victory.enabled = false;
        wc.exit = exit.gameObject;
        // The player starts outside; 2 s outside and 0.8 s inside spawn nothing, and leaving after
        // being inside turns the room's trigger into a solid collider and locks the exit.
        var player = Player(new Vector3(500, 0, 0));
        Host.Run(2);
        Assert.Empty(Enemies());
        player.transform.position = Vector3.zero;
        Host.Run(0.8f);
        Assert.Empty(Enemies());
        player.transform.position = new Vector3(500, 0, 0);
        Host.Step();
        Assert.False(room.GetComponent<BoxCollider2D>().isTrigger);
        Assert.False(exit.unlocked);
        // 0.4 s on, wave 1 has put its first bat at the only spawn point, (40, 0), and both are
        // out.
        Host.Run(0.4f);
        Assert.Equal("Survive Wave 1", wc.WaveNumber.GetComponent<Text>().text);
        Assert.Equal(2, Enemies().Length);
        Assert.Equal(new Vector3(40, 0, 0), Enemies()[0].transform.position);
        // With one of wave 1's bats left, no new one comes in 1.2 s; after the last dies, wave 2
        // and its single bat follow within 1.2 s, past the 1 s between waves.
        Kill(1);
        Host.Run(1.2f);
        Assert.Single(Enemies());
        Kill(1);
        Host.Run(1.2f);
        Assert.Equal("Survive Wave 2", wc.WaveNumber.GetComponent<Text>().text);
        Assert.Single(Enemies());
        Assert.False(victory.enabled);
        // Killing the last enemy of the last wave unlocks the exit, marks door 1 in the lock
        // manager, shows the victory text and turns off the room's collider; the text hides again
        // within 5 s.
        Kill(1);
        Host.Step(2);
        Assert.True(exit.unlocked);
        Assert.True(locks.doorsUnlocked[1]);
        Assert.True(victory.enabled);
        Assert.False(room.GetComponent<BoxCollider2D>().enabled);
        Host.Run(5);
        Assert.False(victory.enabled);
    }

    /// <summary>
    /// A 32 by 32 sprite shared by every enemy body.
    /// </summary>
    static readonly Sprite Spr = Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));

    static void Load(string name, Action build)
    {
        // The builder runs during the load, so the objects it makes belong to the new scene.
        Host.RegisterScene(name, build);
        SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
        Host.Step();
    }

    static GameObject PoolPrefab(params NewSpellBase[] spells)
    {
        // The prefab has a 16 radius trigger and a table of the given spells, and is also
        // registered as the Blood Pool resource.
        var pool = Host.MakePrefab(new GameObject("Blood Pool"));
        pool.AddComponent<SpriteRenderer>();
        var c = pool.AddComponent<CircleCollider2D>();
        c.radius = 16;
        c.isTrigger = true;
        pool.AddComponent<BloodPoolPhysics>().spellsTable = Table(spells);
        Host.AddResource("Blood Pool", pool);
        return pool;
    }

    /// <summary>
    /// An enemy body: sprite, animator, 16 radius circle and nav agent, then the given types, with
    /// AnimatorControllerBasic added last.
    /// </summary>
    static GameObject Body(string name, Vector3 pos, params Type[] types)
    {
        var go = Obj(name, pos, typeof(SpriteRenderer), typeof(Animator), typeof(CircleCollider2D), typeof(NavMeshAgent2D));
        go.GetComponent<SpriteRenderer>().sprite = Spr;
        go.GetComponent<CircleCollider2D>().radius = 16;
        foreach (var t in types) go.AddComponent(t);
        go.AddComponent<AnimatorControllerBasic>();
        return go;
    }

    /// <summary>
    /// Live blood pools, found by their BloodPoolPhysics component.
    /// </summary>
    static GameObject[] Pools() => Object.FindObjectsOfType<BloodPoolPhysics>().Select(p => p.gameObject).ToArray();

    [Fact]
    public void BossShowsItsHealthBarAndDiesIntoABloodPool()
    {
        PoolPrefab();
        Camera(Vector3.zero);
        // Boss at (100, 50) with 120 HP; after 30 damage the bar's back is drawn at the rect below
        // and its fill is 100 × 90 / 120 = 75 wide.
        var boss = Obj("Boss", new Vector3(100, 50, 0), typeof(SpriteRenderer), typeof(NavMeshAgent2D)).AddComponent<BossController>();
        boss.HPMax = 120;
        Host.Step();
        boss.GetHit(-30);
        Host.Step();
        Assert.Equal(new Rect(1010, 390, 100, 10), GUI.drawn[0].rect);
        Assert.Equal(75, GUI.drawn[1].rect.width, 3);
        // The remaining 90 kills it: the boss is gone the next frame and one pool lies where it
        // stood.
        boss.GetHit(-90);
        Host.Step();
        Assert.True(boss == null);
        Assert.Equal(new Vector3(100, 50, 0), Pools().Single().transform.position);
    }

    static DeerBoss Deer(Vector3 playerAt)
    {
        PoolPrefab();
        var charge = Spell<Charge>("Charge", 1000, 0);
        // Charge does 10 damage with sprite collision off.
        charge.UseSpriteCollision = false;
        charge.Damage = 10;
        DeerBoss deer = null;
        Camera(Vector3.zero);
        // Player and arena come from two scenes loaded one after the other, so the deer and its
        // sections live in the Arena scene.
        Load("PlayerScene", () => Player(playerAt));
        Load("Arena", () =>
        {
            // Twelve 200 wide sections on a 4 × 3 grid, named 1 to 12: section i + 1 sits at (i
            // mod 4 × 200, i div 4 × 200), so section 6 (i = 5) is at (200, 200); the first four,
            // along y = 0, give the corners.
            var sections = Enumerable.Range(0, 12).Select(i => Zone((i + 1).ToString(), new Vector3(i % 4 * 200, i / 4 * 200, 0), 200).GetComponent<Collider2D>()).ToList();
            Obj("Locks", Vector3.zero, typeof(SceneLockManager)).GetComponent<SceneLockManager>().doorsUnlocked = new bool[1];
            Obj("Shadow", Vector3.zero, typeof(NavMeshAgent2D), typeof(Shadow));
            deer = Body("Deer", Vector3.zero, typeof(Bounce), typeof(DeerBoss)).GetComponent<DeerBoss>();
            var nav = deer.GetComponent<NavMeshAgent2D>();
            nav.speed = 200;
            nav.acceleration = 1000;
            deer.QuadsList = sections;
            deer.Corners = sections.Take(4).Select(c => (Vector2)c.transform.position).ToList();
            // Attacks are named in order and looked up in the deer's table: Charge, then Super.
            deer.attackSequence = new[] { "Charge", "Super" };
            deer.spellsTable = Table(charge, Aoe("Super"));
            deer.chargeTime = 1;
            deer.distanceAway = 20;
            deer.percentageOfRandomness = -1;
            deer.GameVictoryMessage = new GameObject("Won");
            deer.GameVictoryMessage.SetActive(false);
            deer.BossExit = Obj("Exit", new Vector3(0, -900, 0), typeof(Doorway));
        });
        return deer;
    }

    [Fact]
    public void DeerChargesThePlayerInReachTurnsToItsComboAtHalfHealthAndOpensTheExitWhenBeaten()
    {
        var deer = Deer(new Vector3(200, -500, 0));
        var player = GameObject.Find("Player");
        Zone("Grass", new Vector3(200, 0, 0), 50);
        // With the player 500 below the grass at (200, 0), three frames pass without a charge.
        Host.Step(3);
        Assert.Null(deer.transform.parent);
        // In reach, the deer charges: it is put under a ChargeBall object with its nav agent off,
        // and within 0.5 s the 10 damage charge takes the player to 90.
        player.transform.position = new Vector3(200, 0, 0);
        Host.Step(3);
        Assert.Equal("ChargeBall", deer.transform.parent.name);
        Assert.False(deer.navi.enabled);
        Host.Run(0.5f);
        Assert.Equal(90, player.GetComponent<PlayerController>().HP, 3);
        Assert.Single(Pools());
        player.transform.position = new Vector3(400, 0, 0);
        // At half health the deer turns to its combo: 1.5 s later it is off the ball, bounces with
        // a 0.5 s hang time, its shadow's agent runs at 2000 and the deer is above y = 100.
        deer.GetHit(-50);
        Host.Run(1.5f);
        Assert.Null(deer.transform.parent);
        Assert.Equal(0.5f, deer.GetComponent<Bounce>().HangTime);
        Assert.Equal(2000, Object.FindObjectOfType<Shadow>().GetComponent<NavMeshAgent2D>().speed);
        Assert.True(deer.transform.position.y > 100);
        // The last 50 beats it: one frame later the victory message shows and the boss exit is
        // unlocked.
        deer.GetHit(-50);
        Host.Step();
        Assert.True(deer.GameVictoryMessage.activeSelf);
        Assert.True(deer.BossExit.GetComponent<Doorway>().unlocked);
    }

    [Fact]
    public void BeatenDeerStartsNoNewAttack()
    {
        var deer = Deer(new Vector3(200, -500, 0));
        // Killed before the player comes into reach, the deer starts no attack.
        deer.GetHit(-100);
        Host.Step();
        GameObject.Find("Player").transform.position = new Vector3(200, 0, 0);
        Host.Step(3);
        Assert.False(deer.isAttacking);
    }

    [Fact]
    public void DeerWalksToTheSixthSectionForItsSuperAttackAtQuarterHealth()
    {
        var deer = Deer(new Vector3(200, 0, 0));
        var pc = GameObject.Find("Player").GetComponent<PlayerController>();
        // At a quarter health the deer walks, leaving the player at 100; about 2 s after the hit
        // it has reached section 6 at (200, 200) and Super's 15 damage has taken the player to 85.
        deer.GetHit(-75);
        Host.Run(0.5f);
        Assert.True(deer.walking);
        Assert.Equal(100, pc.HP);
        Host.Run(1.5f);
        Assert.False(deer.walking);
        Assert.True(Vector3.Distance(deer.transform.position, new Vector3(200, 200, 0)) < 20);
        Assert.Equal(85, pc.HP);
    }

    static AoESpellBase Aoe(string name)
    {
        // An area spell with radius 30 and 15 damage, sprite collision off.
        var spell = Spell<AoESpellBase>(name, 100, 0);
        spell.UseSpriteCollision = false;
        spell.Radius = 30;
        spell.Damage = 15;
        return spell;
    }

    [Fact]
    public void MimicChasesLeavingABloodTrailHurtsOnTouchAndSplitsUntilTheLastOpensThePortal()
    {
        PoolPrefab(Aoe("PoolAttack"));
        Camera(Vector3.zero);
        var player = Player(new Vector3(150, 0, 0));
        // A spell pickup placed far off; once the last mimic dies a second AquireSpell exists, as
        // counted at the end.
        Obj("Pickup", new Vector3(0, 900, 0), typeof(AquireSpell)).GetComponent<AquireSpell>().Spell = Spell<Claw>("Gift");
        var portal = new GameObject("Portal");
        portal.SetActive(false);
        MimicBoss[] m = null;
        Load("Lair", () =>
        {
            // Three mimics in the Lair scene: size 2 first, then two of size 1 kept off as its
            // splits.
            m = new[] { 2, 1, 1 }.Select(size =>
            {
                var boss = Body("Mimic", Vector3.zero, typeof(MimicBoss), typeof(BossVictoryManager)).GetComponent<MimicBoss>();
                boss.size = size;
                boss.SecondsPerExplosion = 2;
                boss.distanceAway = 10;
                var nav = boss.GetComponent<NavMeshAgent2D>();
                nav.speed = 100;
                nav.acceleration = 1000;
                Set(boss.GetComponent<BossVictoryManager>(), "Portal", portal);
                return boss;
            }).ToArray();
            m[0].Split = m[1].gameObject;
            m[0].Split2 = m[2].gameObject;
            m[1].gameObject.SetActive(false);
            m[2].gameObject.SetActive(false);
        });
        m[0].route = 0;
        // One pool exists right after the load; within a second the chasing mimic has left at
        // least one more.
        var first = Pools().Single();
        Host.Run(1);
        Assert.True(Pools().Length >= 2);
        Assert.Equal(100, player.GetComponent<PlayerController>().HP);
        // Touching the player takes at least 20 HP and pushes it right of its start at 150.
        Host.Run(0.5f);
        Assert.True(player.GetComponent<PlayerController>().HP <= 80);
        Assert.True(player.transform.position.x > 150);
        // With the player far away, killing the first mimic turns on both splits, the second
        // within 5 of where the first died.
        player.transform.position = new Vector3(3000, 0, 0);
        Vector3 at = m[0].transform.position;
        m[0].GetHit(-100);
        Host.Step();
        Assert.True(m[1].gameObject.activeSelf && m[2].gameObject.activeSelf);
        Assert.True(Vector3.Distance(at, m[2].transform.position) < 5);
        Host.Run(1.1f);
        // After the second dies the portal stays shut and the first pool has gone; the third's
        // death opens it within two frames.
        m[1].GetHit(-100);
        Host.Run(1.1f);
        Assert.False(portal.activeSelf);
        Assert.True(first == null);
        m[2].GetHit(-100);
        Host.Step(2);
        Assert.True(portal.activeSelf);
        Assert.Equal(2, Object.FindObjectsOfType<AquireSpell>().Length);
    }

    [Fact]
    public void MimicChainsThatOverlapExplodeNoMorePoolsThanQueued()
    {
        PoolPrefab(Spell<ControlJobsTests.Probe>("PoolAttack")); // harmless, so the mimic walks on
        Camera(Vector3.zero);
        Player(new Vector3(3000, 0, 0));
        Obj("Pickup", new Vector3(0, 900, 0), typeof(AquireSpell)).GetComponent<AquireSpell>().Spell = Spell<Claw>("Gift");
        MimicBoss m = null;
        Load("Lair", () =>
        {
            m = Body("Mimic", Vector3.zero, typeof(MimicBoss)).GetComponent<MimicBoss>();
            m.GetComponent<NavMeshAgent2D>().speed = 100;
            m.GetComponent<NavMeshAgent2D>().acceleration = 1000;
        });
        // Route 1 with no current point and one extra point at (600, 0); over 14 s of explosions
        // the log must never report an empty queue.
        m.route = 1;
        m.currentPoint = null;
        m.routePoints.Add(Obj("P", new Vector3(600, 0, 0)).transform);
        Assert.DoesNotContain("Queue empty", RunLogged(14));
    }

    [Fact]
    public void BloodPoolSlowsThePlayerAndItsSpikesHurtBreakTheRockAndEndIt()
    {
        var player = Player(Vector3.zero);
        var pm = player.GetComponent<Phys2DMovement>();
        // A pool at the origin under the player whose spikes cast the 15 damage area spell; its
        // MaxSpeedMod of -60 keeps the walking player between 1 and 80 units a second.
        var bp = Object.Instantiate(PoolPrefab(Aoe("PoolAttack"))).GetComponent<BloodPoolPhysics>();
        bp.MaxSpeedMod = -60;
        bp.Rock = Obj("Rock", new Vector3(900, 0, 0), typeof(SimpleAnimator), typeof(EdgeCollider2D), typeof(RockCracker)).GetComponent<RockCracker>();
        Host.Press(KeyCode.D);
        Host.Step(10);
        Host.Release(KeyCode.D);
        Assert.True(pm.InBloodPool);
        Assert.InRange(Speed(player), 1, 80);
        // Spikes set off at once hit between 0.7 and 0.8 s later for 15; 1.2 s on, the rock reads
        // broken while the pool remains, 0.3 s after that the pool is gone and the player walks
        // above 80 again.
        bp.ActivateSpikes(0);
        Host.Run(0.7f);
        Assert.Equal(100, player.GetComponent<PlayerController>().HP);
        Host.Run(0.1f);
        Assert.Equal(85, player.GetComponent<PlayerController>().HP);
        Host.Run(1.2f);
        Assert.True(bp.Rock.StartBroken && bp != null);
        Host.Run(0.3f);
        Assert.True(bp == null);
        Assert.False(pm.InBloodPool);
        Host.Press(KeyCode.D);
        Host.Step(10);
        Assert.True(Speed(player) > 80);
    }

    [Fact]
    public void TrapPoolSlowsEnemiesToTheFloorUntilTheyLeave()
    {
        var enemy = Obj("Bat", Vector3.zero, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(NavMeshAgent2D));
        enemy.GetComponent<NavMeshAgent2D>().speed = 100;
        enemy.AddComponent<EnemyController>();
        // With DecelerationMod -40 and TrapPool on, the enemy's speed of 100 drops to 10 within
        // five frames and comes back two frames after it leaves.
        var bp = Object.Instantiate(PoolPrefab()).GetComponent<BloodPoolPhysics>();
        bp.DecelerationMod = -40;
        Host.Step();
        bp.TrapPool = true;
        Host.Step(5);
        Assert.Equal(10, enemy.GetComponent<NavMeshAgent2D>().speed);
        enemy.transform.position = new Vector3(500, 0, 0);
        Host.Step(2);
        Assert.Equal(100, enemy.GetComponent<NavMeshAgent2D>().speed);
    }

    [Fact]
    public void OldestBloodPoolGoesOnceTheCapIsReached()
    {
        var sc = Obj("Scene", Vector3.zero, typeof(SceneController)).GetComponent<SceneController>();
        sc.maxNumBloodPools = 3;
        // Three pools made a frame apart against a cap of 3: one frame later the oldest is gone
        // and the count reads 2.
        var pools = Enumerable.Range(0, 3).Select(i => { var p = Obj("Pool", Vector3.zero, typeof(BloodPoolController)); Host.Step(); return p; }).ToArray();
        Host.Step();
        Assert.True(pools[0] == null && pools[1] != null && pools[2] != null);
        Assert.Equal(2, sc.currentNumBloodPools);
    }

    [Fact]
    public void HealingPoolHealsAfterADelayUntilSpent()
    {
        var pc = Player(Vector3.zero).GetComponent<PlayerController>();
        Host.Step();
        pc.ModHealth(-50);
        // Player at 50 HP in the pool; with a 1 s delay, 10 HP each 0.2 s and hpWorth 2, HP is 50
        // at 1.1 s, 60 at 1.3 s with the particle showing, and 70 at 1.6 s, when pool and particle
        // are gone.
        var pool = Zone("Pool", Vector3.zero, 40, typeof(SpriteRenderer), typeof(BloodPoolPhysics));
        var heal = pool.AddComponent<BloodPoolHealing>();
        heal.healingParticle = Host.MakePrefab(new GameObject("HealingParticle"));
        Set(heal, "hpWorth", 2f);
        Set(heal, "delayHealTime", 1f);
        Set(heal, "healIncrementDelayTime", 0.2f);
        Set(heal, "hpIncrement", 10f);
        Host.Run(1.1f);
        Assert.Equal(50, pc.HP);
        Host.Run(0.2f);
        Assert.Equal(60, pc.HP);
        Assert.NotNull(GameObject.Find("HealingParticle(Clone)"));
        Host.Run(0.3f);
        Assert.Equal(70, pc.HP);
        Assert.True(pool == null);
        Assert.Null(GameObject.Find("HealingParticle(Clone)"));
    }

    [Fact]
    public void MimicPoolAttacksThePlayerWhoStepsInThenGoes()
    {
        var player = Player(new Vector3(200, 0, 0));
        // A 40 wide mimic pool with a 15 damage area spell; the bat inside it is slowed from 40 to
        // 10.
        var mimic = Zone("Mimic", Vector3.zero, 40, typeof(SpriteRenderer), typeof(BloodMimic));
        mimic.GetComponent<BloodMimic>().spellsTable = Table(Aoe("MimicAttack"));
        mimic.GetComponent<BloodMimic>().AccelerationMod = 5;
        var bat = Obj("Bat", Vector3.zero, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(NavMeshAgent2D), typeof(EnemyController));
        bat.GetComponent<NavMeshAgent2D>().speed = 40;
        // The player steps in, out and back in; 0.7 s later the attack has not landed, by 0.8 s it
        // has taken 15, and within 1.5 s more the pool is gone.
        Host.Step();
        player.transform.position = Vector3.zero;
        Host.Step();
        player.transform.position = new Vector3(200, 0, 0);
        Host.Step();
        player.transform.position = Vector3.zero;
        Host.Run(0.7f);
        Assert.Equal(10, bat.GetComponent<NavMeshAgent2D>().speed);
        Assert.Equal(100, player.GetComponent<PlayerController>().HP);
        Host.Run(0.1f);
        Assert.Equal(85, player.GetComponent<PlayerController>().HP);
        Host.Run(1.5f);
        Assert.True(mimic == null);
    }
}
