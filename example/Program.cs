// The start: does the host's part that Unity's player would (scenes built in code, frames stepped,
// keys pressed as a player would) and prints what the game's own scripts make of it.
using System;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives one scripted run of the game and prints what happens. Main registers three scene builders
/// and two prefabs with Host, loads the player scene additively and starts the first level. It then
/// alternates key and mouse input on Host with Frame calls through four phases: walk to the spider,
/// click it until it dies or ten seconds pass, pick up a vial if one dropped, and walk through the
/// door. Frame is the one place that advances the host and prints a status line. The static player
/// field, set by BuildPlayerScene, is read by Frame, Walk and Main, so the player scene must be
/// built before the first Frame call or Frame dereferences null.
/// </summary>
static class Program
{
    static GameObject player;

    /// <summary>
    /// Every spell made here gets range 40 and angle 120; only the name, damage and blood cost
    /// differ per caller.
    /// </summary>
    static T Melee<T>(string name, float damage, float cost) where T : MeleeSpellBase
    {
        // The asset's OnValidate has already run inside CreateInstance, so it sees default values,
        // not the ones assigned below.
        var spell = ScriptableObject.CreateInstance<T>();
        spell.SpellName = name;
        spell.Range = 40;
        spell.Angle = 120;
        spell.Damage = damage;
        spell.BloodCost = cost;
        spell.UseSpriteCollision = false;
        return spell;
    }

    /// <summary>
    /// The trigger circle is on the object before the extra component types are added, in the order
    /// given, so those components can find the collider when they are added.
    /// </summary>
    static GameObject Trigger(string name, Vector3 position, float radius, params Type[] components)
    {
        var go = new GameObject(name, typeof(SpriteRenderer));
        go.transform.position = position;
        var col = go.AddComponent<CircleCollider2D>();
        col.radius = radius;
        col.isTrigger = true;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Builds the objects of the player scene: the camera, the loading screen whose Image and
    /// Animator the loader takes, one managers object, and the player.
    /// </summary>
    static void BuildPlayerScene()
    {
        var cam = new GameObject("Main Camera", typeof(Camera), typeof(AudioSource), typeof(AudioListener));
        // Camera.main finds the camera by this tag; without it, the WorldToScreenPoint call in
        // Main's fight loop would hit null.
        cam.tag = "MainCamera";
        // Screen points are taken relative to the camera's x and y. With the camera at the origin,
        // the spider at (220, 0) maps to screen (220 + 960, 0 + 540) = (1180, 540).
        cam.transform.position = new Vector3(0, 0, -10);
        var ui = new GameObject("Loading Screen", typeof(Image), typeof(Animator));
        var manager = new GameObject("Managers", typeof(SceneLockManager), typeof(SceneController));
        // All six entries start false.
        manager.GetComponent<SceneLockManager>().doorsUnlocked = new bool[6];
        manager.GetComponent<SceneController>().maxNumBloodPools = 10;
        var loader = manager.AddComponent<LoadSceneManager>();
        loader.FirstScene = "Level1";
        loader.loadingTime = 0.5f;
        loader.loadingScreen = ui.GetComponent<Image>();
        loader.anim = ui.GetComponent<Animator>();
        loader.fadeIn = true; // as the player scene's inspector sets it: nothing fades out before the first load

        player = new GameObject("Player", typeof(SpriteRenderer), typeof(ParticleSystem), typeof(CircleCollider2D));
        player.tag = "Player";
        player.GetComponent<CircleCollider2D>().radius = 8;
        player.AddComponent<PlayerController>();
        // Phys2DMovement is never added by name here, so it has to arrive with PlayerController,
        // through the RequireComponent handling in AddComponent; otherwise move is null and the
        // next line throws.
        var move = player.GetComponent<Phys2DMovement>();
        move.Acceleration = 2000;
        move.MaxSpeed = 100;
        move.Deceleration = 1000;
        player.AddComponent<NewInventory>().AddSpell(Melee<MeleeSpellBase>("Claw", 60, 5));
        player.AddComponent<VialManager>();
    }

    /// <summary>
    /// Lays the level out along the x axis. The start point is at 0. The trigger room is 200 wide
    /// and centred at 200, so it spans x 100 to 300 and holds the spider at 220. The door is at
    /// 400, beyond the room.
    /// </summary>
    static void BuildLevel1()
    {
        new GameObject("PlayerStartPoint0").transform.position = Vector3.zero;
        var route = new GameObject("Route Point");
        route.transform.position = new Vector3(200, 0, 0);
        var room = new GameObject("Room", typeof(BoxCollider2D));
        room.transform.position = new Vector3(200, 0, 0);
        room.GetComponent<BoxCollider2D>().size = new Vector2(200, 200);
        room.GetComponent<BoxCollider2D>().isTrigger = true;
        var spawner = room.AddComponent<SpawningController>();
        spawner.routePoints = new[] { route.transform };
        spawner.maxNumOfEmemies = 1;

        var spider = new GameObject("Spider", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(NavMeshAgent2D));
        spider.transform.position = new Vector3(220, 0, 0);
        spider.GetComponent<CircleCollider2D>().isTrigger = true;
        spider.GetComponent<NavMeshAgent2D>().speed = 30;
        var table = ScriptableObject.CreateInstance<NewSpellTable>();
        table.Spells.Add(Melee<MeleeSpellBase>("Bite", 4, 0));
        var enemy = spider.AddComponent<SpiderController>();
        enemy.AreaOfAwareness = 60;
        enemy.distanceAway = 25;
        // This matches the SpellName of the only spell in the table above.
        enemy.spellName = "Bite";
        enemy.spellsTable = table;
        enemy.vialDropPercentage = 1;

        // Main walks toward this same point (400, 0) until Level2 becomes the active scene.
        var door = Trigger("Door", new Vector3(400, 0, 0), 10, typeof(Doorway));
        door.tag = "Door";
        door.GetComponent<Doorway>().unlocked = true;
        door.GetComponent<Doorway>().nextScene = "Level2";
        door.GetComponent<Doorway>().index = 1;
    }

    static void BuildLevel2()
    {
        new GameObject("PlayerStartPoint1").transform.position = new Vector3(-300, 50, 0);
    }

    /// <summary>
    /// Registers both prefabs under resource names. VialPickup is added after MakePrefab, so it
    /// goes onto the prefab object itself.
    /// </summary>
    static void MakePrefabs()
    {
        var pool = Host.MakePrefab(Trigger("Blood Pool", Vector3.zero, 16, typeof(BloodPoolController), typeof(BloodPoolPhysics)));
        pool.GetComponent<BloodPoolPhysics>().MaxSpeedMod = -30;
        Host.AddResource("Blood Pool", pool);
        var vial = Host.MakePrefab(Trigger("Vial Pickup", Vector3.zero, 6));
        vial.AddComponent<VialPickup>().Amount = 100;
        Host.AddResource("Vial Pickup", vial);
    }

    /// <summary>
    /// Throttle state for Frame: the game time of the next due report, and the scene name seen at
    /// the last one.
    /// </summary>
    static float nextReport;
    static string lastScene;

    /// <summary>
    /// Steps one frame, then prints at most one line per game second. A scene change forces a line
    /// at once. Example: a report at t=2.0 sets nextReport to 3.0, so a step at t=2.5 stays silent
    /// unless a load has switched the active scene.
    /// </summary>
    static void Frame()
    {
        Host.Step();
        string scene = SceneManager.GetActiveScene().name;
        if (Time.time < nextReport && scene == lastScene) return;
        nextReport = Time.time + 1;
        lastScene = scene;
        var pc = player.GetComponent<PlayerController>();
        var vials = player.GetComponent<VialManager>();
        // Dead enemies are left out of the count.
        int enemies = UnityEngine.Object.FindObjectsOfType<EnemyController>().Count(e => !e.isDead);
        Console.WriteLine($"t={Time.time,5:0.0}s scene={scene,-11} player=({player.transform.position.x:0},{player.transform.position.y:0}) " +
            $"HP={pc.HP:0} vials={vials.FullVials} (+{vials.Blood:0} blood) enemies left={enemies}");
    }

    // Holds the movement keys that lead toward the target, as a player would, until done.
    static void Walk(Func<Vector3> target, Func<bool> done, float seconds)
    {
        // Frame sits in the loop's increment, so done is checked before each step, and the walk
        // gives up after the given seconds of game time.
        for (float end = Time.time + seconds; !done() && Time.time < end; Frame())
        {
            Vector3 d = target() - player.transform.position;
            // The 3-unit dead zone drops a key when the player is close on that axis. Example: d.x
            // = 2 releases both D and A. Each pair is set every frame, so opposite keys are never
            // held together.
            Hold(KeyCode.D, d.x > 3);
            Hold(KeyCode.A, d.x < -3);
            Hold(KeyCode.W, d.y > 3);
            Hold(KeyCode.S, d.y < -3);
        }
        // Releases every movement key, so none stays held when the walk ends by timeout or by
        // done.
        foreach (var key in new[] { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D }) Host.Release(key);
    }

    static void Hold(KeyCode key, bool down)
    {
        if (down) Host.Press(key); else Host.Release(key);
    }

    static void Main()
    {
        // Clears the host and the InControl device before anything is registered or loaded.
        Host.Reset();
        InputManager.Reset();
        Host.RegisterScene("PlayerScene", BuildPlayerScene);
        Host.RegisterScene("Level1", BuildLevel1);
        Host.RegisterScene("Level2", BuildLevel2);
        MakePrefabs();

        SceneManager.LoadSceneAsync("PlayerScene", LoadSceneMode.Additive);
        // One step lets the additive load run before LoadSceneManager.Instance is read on the next
        // line.
        Host.Step();
        LoadSceneManager.Instance.startFirstScene();
        // These frames give the load started above time to finish before the spider is looked up
        // in Level1.
        for (int i = 0; i < 75; i++) Frame();

        // This is null if Level1 has not loaded, and the walk below would then throw.
        var spider = UnityEngine.Object.FindObjectOfType<SpiderController>();
        Console.WriteLine("-- walking toward the spider");
        Walk(() => spider.transform.position, () => Vector3.Distance(spider.transform.position, player.transform.position) < 30, 10);

        Console.WriteLine("-- fighting");
        // Clicks on the spider once per 31 frames until it is dead or ten game seconds have
        // passed.
        for (float end = Time.time + 10; !spider.isDead && Time.time < end; )
        {
            // The mouse is moved to the spider's screen point before pressing, so each click aims
            // at its current position.
            Vector3 screen = Camera.main.WorldToScreenPoint(spider.transform.position);
            Host.MoveMouse(screen);
            // The button is held for exactly one frame and released, so each pass is one separate
            // click.
            Host.Press(KeyCode.Mouse0);
            Frame();
            Host.Release(KeyCode.Mouse0);
            for (int i = 0; i < 30; i++) Frame();
        }

        // A vial may not have dropped; the next phase is skipped then.
        var vial = UnityEngine.Object.FindObjectOfType<VialPickup>();
        if (vial)
        {
            Console.WriteLine("-- collecting the vial");
            // Once the pickup is destroyed, vial tests false. The target then falls back to the
            // player's own position, so no key is pressed and done ends the walk.
            Walk(() => vial ? vial.transform.position : player.transform.position, () => !vial, 5);
        }

        Console.WriteLine("-- walking through the door");
        Walk(() => new Vector3(400, 0, 0), () => SceneManager.GetActiveScene().name == "Level2", 10);
        for (int i = 0; i < 75; i++) Frame();
        // Success needs both conditions: the active scene is Level2 and the spider is dead.
        Console.WriteLine(SceneManager.GetActiveScene().name == "Level2" && spider.isDead
            ? "The player reached Level2 after killing the spider."
            : "The player did not make it.");
    }
}
