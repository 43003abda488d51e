/*
 * Exercises the prop and utility components, including dialog holders, pitfalls, sprite animation
 * with matching polygon colliders, and movers, lights and outline renderers. It also covers the
 * extension helpers and the game launcher component. Helpers at the top build scenes from bare
 * GameObjects: trigger boxes, walking enemies, a DialogManager with three hidden labels, and
 * dialog holders. Most tests move the player or advance time through Host and then assert on
 * visibility, text, state, scale or position. Pitfall tests first run five seconds so that a
 * cooldown left by earlier tests has expired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PropJobsTests : World
{
    /// <summary>
    /// Makes a square box collider of the given side centred at `at`. It is a trigger unless told
    /// otherwise, so the player can walk through it and fire enter events.
    /// </summary>
    static GameObject Box(string name, Vector3 at, float size, bool trigger = true)
    {
        var go = new GameObject(name, typeof(BoxCollider2D));
        go.transform.position = at;
        var box = go.GetComponent<BoxCollider2D>();
        box.size = new Vector2(size, size);
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// Creates a fast spider trigger whose route has a single point, `to`. High speed and
    /// acceleration let it reach nearby props within about a second.
    /// </summary>
    static EnemyController Enemy(Vector3 at, Vector3 to)
    {
        var go = new GameObject("Enemy", typeof(SpriteRenderer), typeof(NavMeshAgent2D), typeof(CircleCollider2D));
        go.transform.position = at;
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        var e = go.AddComponent<SpiderController>();
        e.navi.speed = 100;
        e.navi.acceleration = 1000;
        e.vialDropPercentage = 1; // no vial: Awake has inverted it already
        e.routePoints.Add(to);
        return e;
    }

    static Sprite Frame(float w, float h) => Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, w, h), Vector2.zero);
    static Vector2[] Outline(float x, float y) => new[] { Vector2.zero, new Vector2(x, 0), new Vector2(x, y), new Vector2(0, y) };

    /// <summary>
    /// Each label starts inactive, so the tests can tell when the manager shows one. Each Text
    /// component is written into the manager's matching field through the out parameter.
    /// </summary>
    static DialogManager Dialogs()
    {
        var dm = new GameObject("Dialog").AddComponent<DialogManager>();
        GameObject Label(string name, out Text text)
        {
            var go = new GameObject(name);
            text = go.AddComponent<Text>();
            go.SetActive(false);
            return go;
        }
        dm.RedLabel = Label("Red", out dm.RedText);
        dm.BlueLabel = Label("Blue", out dm.BlueText);
        dm.AreaLabel = Label("Area", out dm.AreaText);
        return dm;
    }

    /// <summary>
    /// Puts a DialogHolder on a 20 unit trigger at (x, 0) and assigns its Dialog text through the
    /// World Set helper.
    /// </summary>
    static DialogHolder Holder(float x, string dialog)
    {
        var h = Box("Holder", new Vector3(x, 0, 0), 20).AddComponent<DialogHolder>();
        Set(h, "Dialog", dialog);
        return h;
    }

    [Fact]
    public void DialogPromptShowsTextOnRAndTClosesIt()
    {
        var dm = Dialogs();
        var h = Holder(0, "Hello");
        h.PromptPlayer = true;
        h.Prompt = new GameObject("Prompt");
        h.Prompt.SetActive(false);
        // The player is placed far away and stepped first, so moving it to 0 on the next step is
        // seen as an entry into the holder.
        var p = Player(new Vector3(100, 0, 0));
        Host.Step();
        p.transform.position = Vector3.zero;
        Host.Step();
        Assert.True(h.Prompt.activeSelf);
        Assert.False(dm.RedLabel.activeSelf);
        Tap(KeyCode.R);
        // Pressing R hides the prompt and shows the red label with the holder's text. Pressing T
        // hides that label and clears DialogActive.
        Assert.False(h.Prompt.activeSelf);
        Assert.True(dm.RedLabel.activeSelf);
        Assert.Equal("Hello", dm.RedText.text);
        Tap(KeyCode.T);
        Assert.False(dm.RedLabel.activeSelf);
        Assert.False(dm.DialogActive);
    }

    [Fact]
    public void AreaTextShowsOnEntryFlavorTextOnlyOnRAndOneTimeHoldersTurnOff()
    {
        var dm = Dialogs();
        Set(Holder(0, "Forest"), "IsAreaDisplay", true);
        Holder(100, "A rock.").IsFlavorText = true;
        var once = Holder(200, "Beware");
        once.OneTimeActivate = true;
        var p = Player(new Vector3(-100, 0, 0));
        // Moves the player to x and runs one frame so that trigger enter and exit events fire.
        void GoTo(float x) { p.transform.position = new Vector3(x, 0, 0); Host.Step(); }
        GoTo(0);
        Assert.True(dm.AreaLabel.activeSelf);
        Assert.Equal("Forest", dm.AreaText.text);
        GoTo(100);
        // Leaving the area holder hides the area label. Flavor text does not appear on entry, only
        // after R.
        Assert.False(dm.AreaLabel.activeSelf);
        Assert.False(dm.BlueLabel.activeSelf);
        Tap(KeyCode.R);
        Assert.True(dm.BlueLabel.activeSelf);
        Assert.Equal("A rock.", dm.BlueText.text);
        GoTo(200);
        // The one-time holder opens its dialog on entry without a key press.
        Assert.Equal("Beware", dm.RedText.text);
        GoTo(300);
        Assert.False(dm.RedLabel.activeSelf);
        // After the player leaves, the one-time holder's object is deactivated. Coming back to 200
        // therefore opens no dialog.
        Assert.False(once.gameObject.activeSelf);
        GoTo(200);
        Assert.False(dm.DialogActive);
    }

    [Fact]
    public void MobWalkingIntoAPitFallsShrinksAndDiesAndPitsShareACooldown()
    {
        Host.Run(5); // clears the shared 5 s cooldown of earlier tests
        Host.AddResource("Blood Pool", Host.MakePrefab(new GameObject("Blood Pool")));
        Box("Pit", Vector3.zero, 40).AddComponent<Pitfall>();
        var e = Enemy(new Vector3(-100, 0, 0), Vector3.zero);
        // This enemy starts 50 units behind the first one on the same route, so it reaches the pit
        // after the first one has fallen.
        var late = Enemy(new Vector3(-150, 0, 0), Vector3.zero);
        Host.Run(1.2f);
        // The pit spans -20 to 20. An enemy moving at 100 from -100 reaches it within 1.2 s.
        Assert.Equal(MobController.State.Falling, e.state);
        e.GetHit(-10);
        // A hit while falling does not pull the enemy out of the Falling state.
        Assert.Equal(MobController.State.Falling, e.state);
        Host.Run(3);
        Assert.True(e.isDead);
        Assert.True(e.transform.localScale == Vector3.zero);
        Assert.NotNull(GameObject.Find("Blood Pool(Clone)"));
        // The second enemy walks over the pit at full scale while the shared cooldown started by
        // the first fall is still running.
        Assert.Equal(MobController.State.Walk, late.state);
        Assert.True(late.transform.localScale == Vector3.one);
    }

    [Fact]
    public void FallingPlayerIgnoresMoveInputUntilStopFallingAndRecallsItsSavedPosition()
    {
        Host.Run(5);
        // The pit spans 40 to 80. One second of walking right from 0 carries the player into it.
        Box("Pit", new Vector3(60, 0, 0), 40).AddComponent<Pitfall>();
        var p = Player(Vector3.zero);
        var pc = p.GetComponent<PlayerController>();
        Host.Press(KeyCode.D);
        Host.Run(1);
        Assert.Equal(MobController.State.Falling, pc.state);
        var at = p.transform.position;
        Host.Run(0.5f);
        // While falling, the player stays put even though D is still held, and shrinks below 0.1
        // scale within half a second.
        Assert.True(p.transform.position == at);
        Assert.True(p.transform.localScale.x < 0.1f);
        pc.RecallPosition();
        // Recalling during a fall moves the player back towards where it came from.
        Assert.True(p.transform.position.x < at.x);
        pc.StopFalling();
        Host.Run(0.5f);
        Assert.Equal(MobController.State.Walk, pc.state);
        // After StopFalling, the held D moves the player more than 20 units past the fall point
        // within half a second.
        Assert.True(p.transform.position.x > at.x + 20);
        at = p.transform.position;
        p.transform.position = new Vector3(500, 0, 0);
        pc.RecallPosition();
        // Recall returns the player to where it stood before it was moved to 500.
        Assert.True(p.transform.position == at);
    }

    [Fact]
    public void AnimatedSpritePlaysItsLoopsWithTheColliderFollowingTheFlippedFramesThenEnds()
    {
        var go = new GameObject("Slash", typeof(SimpleAnimator), typeof(ColliderUpdater));
        var a = go.GetComponent<SimpleAnimator>();
        var sr = go.GetComponent<SpriteRenderer>();
        var pc = go.GetComponent<PolygonCollider2D>();
        Sprite s0 = Frame(8, 4), s1 = Frame(6, 2);
        // Sprites is assigned through the World Set helper. Two loops of two frames at 10 fps give
        // four frames before OnEnd.
        Set(a, "Sprites", new[] { s0, s1 });
        a.Loops = 2;
        a.OverrideFramerate = 10;
        int ends = 0;
        a.OnEnd += () => ends++;
        sr.flipX = true;
        Host.Step();
        Assert.Same(s0, sr.sprite);
        // flipX mirrors the collider outline across the pivot, so the 8 by 4 frame becomes an
        // outline from 0 to -8.
        Assert.Equal(Outline(-8, 4), pc.points);
        Host.Step(7);
        Assert.Same(s1, sr.sprite);
        Assert.Equal(Outline(-6, 2), pc.points);
        Host.Step(5);
        Assert.Same(s0, sr.sprite);
        Assert.Equal(0, ends);
        Host.Step(10);
        Assert.Equal(1, ends);
        // The end event fired once and the GameObject was destroyed.
        Assert.True(go == null);
    }

    [Fact]
    public void ColliderFlipNeedsARefreshAndNeverFlipsTwice()
    {
        var cu = new GameObject("Hitbox", typeof(SpriteRenderer)).AddComponent<ColliderUpdater>();
        var sr = cu.GetComponent<SpriteRenderer>();
        var pc = cu.GetComponent<PolygonCollider2D>();
        sr.sprite = Frame(8, 4);
        Host.Step();
        sr.flipY = true;
        Host.Step();
        // Changing flipY alone does not change the collider. The outline is unchanged until
        // Refresh.
        Assert.Equal(Outline(8, 4), pc.points);
        cu.Refresh();
        cu.Refresh();
        // Two Refresh calls in a row give a single mirrored outline, not a flip back.
        Assert.Equal(Outline(8, -4), pc.points);
        sr.flipY = false;
        cu.Refresh();
        // Clearing flipY and refreshing restores the unflipped outline.
        Assert.Equal(Outline(8, 4), pc.points);
    }

    [Fact]
    public void AnimatorFollowsThePlayersStateFacingAndAttackDiagonal()
    {
        var p = Player(Vector3.zero);
        var anim = p.AddComponent<Animator>();
        var ac = p.AddComponent<AnimatorControllerBasic>();
        Host.Step();
        // The State integer reads 5 at rest, 7 while moving and 9 during the attack. The direction
        // strings change with it.
        Assert.Equal(5, anim.GetInteger("State"));
        Assert.Equal("SR", ac.GetDirection());
        Host.Press(KeyCode.W);
        Host.Step(3);
        Assert.Equal(7, anim.GetInteger("State"));
        Assert.Equal("B", ac.GetDirection());
        Host.Release(KeyCode.W);
        Host.Step();
        Assert.Equal(5, anim.GetInteger("State"));
        // After moving up, the rotation stays at 90 when the player stops.
        Assert.Equal(90, anim.GetFloat("Rotation"), 3);
        var swipe = Spell<MeleeSpellBase>("Swipe");
        // The swipe's SpellType is UpSwipe, and adding it to the inventory lets Mouse0 cast it.
        swipe.SpellType = MobController.State.UpSwipe;
        p.GetComponent<NewInventory>().AddSpell(swipe);
        new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
        _ = Controls.UsingMouse; // settle the latch before the mouse moves
        _ = Controls.UsingMouse;
        // The cursor is 30 pixels left of screen centre. With this swipe the attack reports
        // rotation 135 and direction DUL.
        Host.MoveMouse(new Vector3(Screen.width / 2f - 30, Screen.height / 2f, 0));
        Host.Press(KeyCode.Mouse0);
        Host.Step();
        Assert.Equal(9, anim.GetInteger("State"));
        Assert.Equal(135, anim.GetFloat("Rotation"), 3);
        Assert.Equal("DUL", ac.GetDirection());
        Host.Step();
        // One frame later the state returns to 5 and the direction to B.
        Assert.Equal(5, anim.GetInteger("State"));
        Assert.Equal("B", ac.GetDirection());
    }

    [Fact]
    public void CartMovesFromItsStartTowardItsDestinationOverDurationAndOnPast()
    {
        var dest = new GameObject("End");
        dest.transform.position = new Vector3(100, 50, 0);
        var cart = new GameObject("Cart").AddComponent<MoveCart>();
        cart.transform.position = new Vector3(0, 50, 0);
        cart.Destination = dest.transform;
        cart.Duration = 2;
        // One step first, so the cart reads its start position before time is run.
        Host.Step();
        Host.Run(1);
        // The 100 units to the destination over Duration 2 give 50 per second, so the cart is at
        // 50 after one second.
        Assert.Equal(50, cart.transform.position.x, 1);
        Host.Run(2);
        // At three seconds the cart has kept going to 150 instead of stopping at the destination,
        // and y stays at 50.
        Assert.Equal(150, cart.transform.position.x, 1);
        Assert.Equal(50, cart.transform.position.y, 1);
    }

    [Fact]
    public void RoofFadesOutWhileEnteredAndBackInAfterLeaving()
    {
        var roof = Box("Roof", Vector3.zero, 40);
        var sr = roof.AddComponent<SpriteRenderer>();
        roof.AddComponent<Disappear>();
        var p = Player(new Vector3(100, 0, 0));
        Host.Run(0.2f);
        Assert.Equal(1, sr.color.a);
        p.transform.position = Vector3.zero;
        Host.Run(0.5f);
        // Alpha falls about 1 per second while the player is inside: about 0.5 after half a
        // second, and 0 or less by 1.1 s.
        Assert.InRange(sr.color.a, 0.4f, 0.6f);
        Host.Run(0.6f);
        Assert.True(sr.color.a <= 0);
        p.transform.position = new Vector3(100, 0, 0);
        Host.Run(1.1f);
        // After the player leaves, the roof returns to full alpha within 1.1 s.
        Assert.True(sr.color.a >= 1);
    }

    [Fact]
    public void LightFlickersWithinItsRangeUnlessFlickerIsOff()
    {
        var li = new GameObject("Torch").AddComponent<BasicLight>().GetComponent<Light>();
        var lamp = new GameObject("Lamp").AddComponent<BasicLight>();
        lamp.flickerEnabled = false;
        Host.Run(0.4f);
        var seen = new HashSet<float>();
        for (int i = 0; i < 50; i++)
        {
            Host.Step();
            // Every sampled intensity stays within 8 to 12. More than 5 distinct values out of 50
            // show that it changes between frames.
            Assert.InRange(li.intensity, 8, 12);
            seen.Add(li.intensity);
        }
        Assert.True(seen.Count > 5);
        // With flicker disabled, the light sits at intensity 1.
        Assert.Equal(1, lamp.GetComponent<Light>().intensity);
    }

    [Fact]
    public void PolygonOutlineRebuildsClockwiseFromTheTopAndRotates()
    {
        var poly = new GameObject("Range").AddComponent<RegularPolygonRenderer>();
        var lr = poly.GetComponent<LineRenderer>();
        // Without a Rebuild call, the component has already filled in 5 points, the first straight
        // up at (0, 150).
        Assert.Equal(5, lr.positionCount);
        Assert.True(lr.GetPosition(0) == new Vector3(0, 150));
        poly.Rebuild(4, 100);
        // With 4 sides and radius 100, the points run from the top through the right (index 1) and
        // the bottom to the left (index 3), which is clockwise.
        Assert.True(lr.GetPosition(1) == new Vector3(100, 0));
        Assert.True(lr.GetPosition(3) == new Vector3(-100, 0));
        poly.SetAlpha(0.5f);
        poly.SetAlpha(2);
        // The 2 passed after 0.5 does not change the alpha, which stays at 0.5.
        Assert.Equal(0.5f, lr.material.color.a);
        poly.RotationSpeed = 90;
        Host.Run(1);
        // RotationSpeed 90 over one second gives a z angle of 90.
        Assert.Equal(90, poly.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void CollisionEventFiresOnceWhenSomethingBumpsIn()
    {
        var crate = Box("Crate", Vector3.zero, 40, trigger: false).AddComponent<SimpleCollision>();
        int hits = 0;
        crate.CollisionEnter.AddListener(() => hits++);
        // The crate is solid and spans -20 to 20, and the player is placed at its right edge.
        Player(new Vector3(20, 0, 0));
        Host.Run(0.5f);
        // Half a second of contact raises the event once, not once per frame.
        Assert.Equal(1, hits);
    }

    [Fact]
    public void PseudoPhysicsSpeedsUpToMaxSpeedAndCoastsToAStop()
    {
        var p = Player(Vector3.zero);
        // The built-in movement's acceleration is set to zero so the displacement comes only from
        // PseudoPhysMovement.
        p.GetComponent<Phys2DMovement>().Acceleration = 0;
        var m = p.AddComponent<PseudoPhysMovement>();
        m.MaxAcceleration = 50;
        m.MaxSpeed = 100;
        m.Friction = 0.1f;
        // Returns the x distance covered by one Host step.
        float Moved() { float x = p.transform.position.x; Host.Step(); return p.transform.position.x - x; }
        Host.Press(KeyCode.D);
        Assert.Equal(0.9f, Moved(), 3);
        Host.Run(1);
        // After a second of holding D, the speed has levelled off at 2 units per step.
        Assert.Equal(2, Moved(), 3);
        Host.Release(KeyCode.D);
        // On release, the first step covers 1.8, which is 2 reduced by the 0.1 friction. The speed
        // keeps decaying until it is near zero.
        Assert.Equal(1.8f, Moved(), 3);
        Host.Run(2);
        Assert.True(Moved() < 0.01f);
    }

    [Fact]
    public void HierarchyNameAndGetOrAddComponent()
    {
        var room = new GameObject("Room");
        room.transform.parent = new GameObject("Level").transform;
        var door = new GameObject("Door");
        door.transform.parent = room.transform;
        var sc = door.AddComponent<SimpleCollision>();
        // Parent names are joined with '/' from the root down. A component adds its type name at
        // the end.
        Assert.Equal("Level/Room/Door", door.HierarchyName());
        Assert.Equal("Level/Room/Door/SimpleCollision", sc.HierarchyName());
        // GetOrAddComponent returns the existing component when there is one, and adds a new one
        // only when there is none.
        Assert.Same(sc, door.GetOrAddComponent<SimpleCollision>());
        var lr = door.GetOrAddComponent<LineRenderer>();
        Assert.Same(lr, door.GetComponent<LineRenderer>());
    }

    [Fact]
    public void FlagTestsForAllAndAnyFlags()
    {
        var mode = TargetMode.Range | TargetMode.LineStatic;
        Assert.True(mode.HasAnyFlags(TargetMode.LineStatic | TargetMode.LineDyanmic));
        Assert.False(mode.HasAllFlags(TargetMode.LineStatic | TargetMode.LineDyanmic));
        Assert.True(mode.HasAllFlags(TargetMode.Range | TargetMode.LineStatic));
        Assert.False(mode.HasAnyFlags(TargetMode.LineDyanmic));
        // With an empty mask, HasAllFlags is true (nothing is required) and HasAnyFlags is false
        // (nothing can match).
        Assert.True(mode.HasAllFlags((TargetMode)0));
        Assert.False(mode.HasAnyFlags((TargetMode)0));
    }

    [Fact]
    public void EasterEggStartsTheFirstGameExecutableFoundElseNull()
    {
        string dir = Directory.CreateTempSubdirectory("egg").FullName, cwd = Environment.CurrentDirectory;
        try
        {
            Environment.CurrentDirectory = dir; // the Steam folder is looked up from here on Linux
            // The temporary directory has no game folder yet, so nothing is found and the call
            // returns null.
            Assert.Null(EasterEgg.Skyrim());
            foreach (var exe in new[] { "Skyrim Special Edition/skse64_loader.exe", "Skyrim/TESV.exe" })
            {
                var f = Path.Combine(dir, "Steam/steamapps/common", exe);
                Directory.CreateDirectory(Path.GetDirectoryName(f));
                // The script writes its own path to a temp file and then renames it. The result
                // file therefore appears only after it is completely written, and the poll below
                // never reads it half-written.
                File.WriteAllText(f, "#!/bin/sh\necho $0 > ran.tmp && mv ran.tmp ran\n");
                // Both files are made executable, so picking one shows a preference for one path
                // over the other, not whether a file can run.
                File.SetUnixFileMode(f, UnixFileMode.UserRead | UnixFileMode.UserExecute);
            }
            new GameObject("Egg", typeof(EasterEgg));
            Host.Step();
            // The launch happens on a separate process, so the test polls for up to 5 seconds for
            // the result file.
            Assert.True(SpinWait.SpinUntil(() => File.Exists("ran"), 5000));
            // The script that ran is the first entry in the list, even though both exist.
            Assert.EndsWith("skse64_loader.exe\n", File.ReadAllText("ran"));
        }
        finally
        {
            // The working directory is restored before the temporary tree is deleted, so that
            // later tests do not run inside a removed folder.
            Environment.CurrentDirectory = cwd;
            Directory.Delete(dir, true);
        }
    }
}
