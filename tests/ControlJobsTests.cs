/*
 * Drives game components through the simulated frame loop of the World base: each test builds a
 * few game objects in code, steps or runs the host for some frames or seconds, and asserts on what
 * follows. The tests cover an enemy that patrols, chases and casts, how pad and mouse input share
 * the aim, casting and switching spells from the inventory, a spell pickup, melee hits scaled by
 * an unlock level, an animator state and a wolf boss. Small helpers build enemies, trigger
 * circles, a main camera and one-spell tables.
 */
using InControl;
using UnityEngine;
using Xunit;

public class ControlJobsTests : World
{
    /// <summary>
    /// A spell with no effect that counts its casts and keeps the last target, so a test can tell
    /// whether, and at what point, a caster used it.
    /// </summary>
    public class Probe : NewSpellBase
    {
        public int Uses;
        public Vector2 At;
        protected override void UseAction(Transform caster, Vector2 target) { Uses++; At = target; }
    }

    /// <summary>
    /// Wraps one spell in a fresh table asset; the spider test sets spellName to "Bite" to match
    /// the only entry.
    /// </summary>
    static NewSpellTable Table(NewSpellBase spell)
    {
        var table = ScriptableObject.CreateInstance<NewSpellTable>();
        table.Spells.Add(spell);
        return table;
    }

    /// <summary>
    /// Builds an enemy of type T with a trigger circle and a nav agent; speed becomes the agent's
    /// speed, sight becomes AreaOfAwareness, and an acceleration of 1000 lies far above the speeds
    /// used in these tests.
    /// </summary>
    static T Enemy<T>(Vector3 position, float speed, int sight) where T : EnemyController
    {
        var go = new GameObject(typeof(T).Name, typeof(SpriteRenderer), typeof(Animator), typeof(NavMeshAgent2D), typeof(CircleCollider2D));
        go.transform.position = position;
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        var nav = go.GetComponent<NavMeshAgent2D>();
        nav.speed = speed;
        nav.acceleration = 1000;
        // The enemy component is added last, after the object already carries the sprite,
        // animator, agent and collider.
        var enemy = go.AddComponent<T>();
        enemy.AreaOfAwareness = sight;
        return enemy;
    }

    /// <summary>
    /// A trigger circle of the given radius, used here for pickups and for attack hit areas.
    /// </summary>
    static GameObject Trigger(string name, Vector3 position, float radius)
    {
        var go = new GameObject(name, typeof(CircleCollider2D));
        go.transform.position = position;
        go.GetComponent<CircleCollider2D>().radius = radius;
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        return go;
    }

    /// <summary>
    /// Tags the camera MainCamera; the aim and cast tests turn mouse positions into world points
    /// through it.
    /// </summary>
    static void Camera() => new GameObject("Camera", typeof(Camera)).tag = "MainCamera";

    [Fact]
    public void EnemyPatrolsItsRoomRouteChasesThePlayerInSightAndCastsInRangeSpiderSpeedsUp()
    {
        // The room stays inactive until its route is set, so its SpawningController wakes with
        // routePoints already assigned.
        var room = new GameObject("Room", typeof(BoxCollider2D));
        room.SetActive(false);
        room.GetComponent<BoxCollider2D>().isTrigger = true;
        room.GetComponent<BoxCollider2D>().size = new Vector2(1000, 1000);
        var point = new GameObject("Point").transform;
        point.position = new Vector3(200, 0, 0);
        room.AddComponent<SpawningController>().routePoints = new[] { point };
        room.SetActive(true);
        var spider = Enemy<SpiderController>(Vector3.zero, 20, 40);
        spider.currentPoint = 2; // left over from a room with more points
        var bite = Spell<Probe>("Bite");
        spider.spellName = "Bite";
        spider.spellsTable = Table(bite);
        spider.distanceAway = 20;
        var far = new Vector3(0, -2000, 0);
        var player = Player(far);
        // At speed 20 one second of running moves the spider about 20 units toward the route point
        // at (200, 0), hence x between 10 and 30.
        Host.Run(1);
        // Although currentPoint was 2, the destination is the route's only point; the player, 2000
        // below, is out of sight, so no bite yet.
        Assert.Equal(new Vector2(200, 0), spider.navi.destination);
        Assert.InRange(spider.transform.position.x, 10, 30);
        Assert.Equal(0, bite.Uses);

        // Forty units above is just within the sight of 40: the spider doubles its speed to 40,
        // heads for the player and, once nearer than distanceAway 20, casts Bite at the player's
        // position.
        player.transform.position = spider.transform.position + new Vector3(0, 40, 0);
        Host.Run(1);
        Assert.Equal(40, spider.navi.speed);
        Assert.Equal((Vector2)player.transform.position, spider.navi.destination);
        Assert.True(Vector2.Distance(spider.transform.position, player.transform.position) < 20);
        Assert.True(bite.Uses > 0);
        Assert.Equal((Vector2)player.transform.position, bite.At);

        // With the player out of sight again, two frames bring the speed back to 20, the
        // destination back to the route point and ability back to false.
        player.transform.position = far;
        Host.Step(2);
        Assert.Equal(20, spider.navi.speed);
        Assert.Equal(new Vector2(200, 0), spider.navi.destination);
        Assert.False(spider.ability);
    }

    [Fact]
    public void AimStickRulesTheTargetAfterADeviceChangeTheMouseAfterItMovesPadButtonIsDownOneFrame()
    {
        Camera();
        // A pad button set before the step is not yet down; it reads down on the first frame after
        // and no longer on the next.
        InputManager.SetControl(InputControlType.Action1, 1);
        Assert.False(Controls.GetInputDown(Controls.Name.Accept));
        Host.Step();
        Assert.True(Controls.GetInputDown(Controls.Name.Accept));
        Host.Step();
        Assert.False(Controls.GetInputDown(Controls.Name.Accept));

        var caster = new Vector2(10, 10);
        // Stick right at 0.5 aims half of the 40 range from the caster: (10, 10) + (20, 0) = (30,
        // 10).
        InputManager.SetControl(InputControlType.RightStickX, 0.5f);
        Assert.Equal(new Vector2(30, 10), Controls.ClampedWorldTarget(caster, 40));
        // Once the mouse moves it rules: 110 right and 10 up from the screen centre is world (110,
        // 10) with the camera at the origin, 100 from the caster, so it is clamped to 40, giving
        // (50, 10).
        Host.MoveMouse(new Vector3(Screen.width / 2f + 110, Screen.height / 2f + 10, 0));
        Assert.Equal(new Vector2(50, 10), Controls.ClampedWorldTarget(caster, 40));
        // Moving the stick again hands the aim back to it: (0.5, -0.5) × 40 = (20, -20) from the
        // caster, so (30, -10).
        InputManager.SetControl(InputControlType.RightStickY, -0.5f);
        Assert.Equal(new Vector2(30, -10), Controls.ClampedWorldTarget(caster, 40));
        // The mouse at world (10, -20) lies 30 from the caster, inside the range, so it is used
        // unclamped.
        Host.MoveMouse(new Vector3(Screen.width / 2f + 10, Screen.height / 2f - 20, 0));
        Assert.Equal(new Vector2(10, -20), Controls.ClampedWorldTarget(caster, 40));
    }

    [Fact]
    public void FireCastsTheSelectedSpellForItsBloodNextMovesToTheNextFilledSlotHealUsesAVial()
    {
        var player = Player(Vector3.zero);
        Camera();
        // A costs 10 HP and B 5: firing A takes HP from 100 to 90, and after E selects B, firing
        // takes it to 85.
        Host.Run(1);
        var inv = player.GetComponent<NewInventory>();
        var pc = player.GetComponent<PlayerController>();
        var vials = player.GetComponent<VialManager>();
        var a = Spell<Probe>("A", 0, 10);
        var b = Spell<Probe>("B", 0, 5);
        inv.AddSpell(a);
        inv.AddSpell(b);
        Tap(KeyCode.Mouse0);
        Assert.Equal((1, 0, 90f), (a.Uses, b.Uses, pc.HP));
        Tap(KeyCode.E);
        Tap(KeyCode.Mouse0);
        Assert.Equal((1, 1, 85f), (a.Uses, b.Uses, pc.HP));
        // With only two filled slots, E after B wraps back to slot 0.
        Tap(KeyCode.E);
        Assert.Equal(0, inv.SelectedIndex);
        vials.AddBlood(100);
        // Tab uses a vial: afterwards no full vial is left and HP is back at 100.
        Tap(KeyCode.Tab);
        Assert.Equal((0, 100f), (vials.FullVials, pc.HP));
    }

    [Fact]
    public void PlayerTouchingASpellPickupGetsTheSpell()
    {
        var player = Player(Vector3.zero);
        var gift = Spell<Probe>("Gift");
        var pickup = Trigger("Pickup", new Vector3(40, 0, 0), 4);
        pickup.AddComponent<AquireSpell>().Spell = gift;
        Host.Step();
        var inv = player.GetComponent<NewInventory>();
        Assert.False(inv.SpellExists(gift));
        // The pickup is 40 to the right with radius 4; holding D for 0.6 s carries the player into
        // it, and the pickup object is destroyed once the spell is taken.
        Host.Press(KeyCode.D);
        Host.Run(0.6f);
        Assert.True(inv.SpellExists(gift));
        Assert.True(pickup == null);
    }

    [Fact]
    public void EnemyWheelAndSlamHurtThePlayerDoubleAtCritLevelOne()
    {
        var unlocks = new GameObject("Unlocks").AddComponent<UnlocksManager>();
        // An assignment yields its right side, so Wheel returns the new spider's transform, not
        // the wheel's; the wheel hangs under a spider that stands still and sees 1 unit.
        Transform Wheel(Vector3 at) => Trigger("Wheel", at, 4).AddComponent<MeleeAttackWheel>().transform.parent = Enemy<SpiderController>(at, 0, 1).transform;
        var spider = Wheel(Vector3.zero);
        var player = Player(Vector3.zero).GetComponent<PlayerController>();
        Host.Step(2);
        Assert.Equal(90, player.HP, 3);
        // One wheel hit takes 10 HP. With CHEnemies at 1 enemy damage doubles: the slam of 5 does
        // 10 (90 to 80) and the second wheel 20 (80 to 60).
        unlocks.CHEnemies = 1;
        SlamAttack Slam(Transform owner) { var s = Trigger("Slam", Vector3.zero, 4).AddComponent<SlamAttack>(); s.Damage = 5; s.transform.parent = owner; return s; }
        Slam(spider);
        Host.Step(3);
        Assert.Equal(80, player.HP, 3);
        Wheel(new Vector3(100, 0, 0));
        player.transform.position = new Vector3(100, 0, 0);
        Host.Step(2);
        Assert.Equal(60, player.HP, 3);
        Slam(player.transform); // the player's own slam, over the first spider
        Host.Step(3);
        // A slam owned by the player hurts neither the player nor the spider it lies over, whose
        // HP stays at 90.
        Assert.Equal((60f, 90f), (player.HP, spider.GetComponent<MobController>().HP));
    }

    [Fact]
    public void MobInHorizontalSwipeSetsAnimatorStateEleven()
    {
        Camera();
        var mob = Enemy<SpiderController>(Vector3.zero, 0, 1);
        mob.gameObject.AddComponent<AnimatorControllerBasic>();
        Host.Step();
        // The state is set directly; on the next frame AnimatorControllerBasic has turned
        // HorizontalSwipe into 11 on the State parameter.
        mob.state = MobController.State.HorizontalSwipe;
        Host.Step();
        Assert.Equal(11, mob.GetComponent<Animator>().GetInteger("State"));
    }

    [Fact]
    public void WolfCastsItsWallOnlyWhenAnEnemyStandsBetweenItAndThePlayer()
    {
        var wolf = Enemy<WolfMiniBossController>(Vector3.zero, 0, 100);
        wolf.WallRange = 200;
        wolf.attackDuration = wolf.reactionTime; // a reaction is always pending
        var wall = Spell<Probe>("WallSpell");
        wolf.spellsTable = Table(wall);
        // The spider at x = 30 stands between the wolf at 0 and the player at 60, within the wall
        // range of 200, so the wall is cast.
        var enemy = Enemy<SpiderController>(new Vector3(30, 0, 0), 0, 4);
        Player(new Vector3(60, 0, 0));
        Host.Run(1);
        Assert.True(wall.Uses > 0);
        // At x = 90 the spider is past the player and no longer between them, so 1.5 s pass
        // without a wall.
        enemy.transform.position = new Vector3(90, 0, 0);
        wall.Uses = 0;
        Host.Run(1.5f);
        Assert.Equal(0, wall.Uses);
        GameObject.Find("Player").transform.position = new Vector3(500, 0, 0); // leaves with a reaction pending
        Assert.DoesNotContain("NullReference", RunLogged(1));
        // On death the wolf leaves clones of the Blood Pool resource and of its BossSpell object;
        // with vialDropPercentage at 1 and a hit of 100, both exist one frame later.
        Host.AddResource("Blood Pool", Host.MakePrefab(new GameObject("Blood Pool")));
        var gift = Trigger("Gift", Vector3.zero, 4);
        gift.AddComponent<AquireSpell>().Spell = Spell<Probe>("Gift");
        gift.SetActive(false);
        Set(wolf, "BossSpell", gift);
        wolf.vialDropPercentage = 1;
        wolf.GetHit(-100);
        Host.Step();
        Assert.True(GameObject.Find("Gift(Clone)") && GameObject.Find("Blood Pool(Clone)"));
    }
}
