/*
 * Drives scene changes end to end. Begin registers a PlayerScene that holds the player and a
 * Managers object, and two levels whose trigger doors lead to each other. It then loads
 * PlayerScene and asks LoadSceneManager to start Level1, so the levels must be registered before
 * that call. The other tests build their own scenes to check a reload after death, an enemy kill
 * against its room's tally, and rocks that break together and stay visible only while their scene
 * is loaded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneJobsTests : World
{
    /// <summary>
    /// The step after the additive load request means the caller's next checks run after that step.
    /// </summary>
    static void Load(string name) { SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive); Host.Step(); }
    static bool Loaded(string name) => SceneManager.GetSceneByName(name).isLoaded;

    /// <summary>
    /// Builds a level with one start point, named from start, and a door 100 units to its right.
    /// The tests expect the door's index to pick the start point in the next scene: Level1's door
    /// index 5 puts the player on Level2's PlayerStartPoint5 at (-300, 0, 0).
    /// </summary>
    static void Level(string name, int start, Vector3 at, int door, string next, bool unlocked)
        => Host.RegisterScene(name, () =>
        {
            new GameObject("PlayerStartPoint" + start).transform.position = at;
            var d = new GameObject("Door", typeof(BoxCollider2D));
            d.tag = "Door";
            d.transform.position = at + new Vector3(100, 0, 0);
            d.GetComponent<BoxCollider2D>().isTrigger = true;
            var dw = d.AddComponent<Doorway>();
            (dw.nextScene, dw.index, dw.unlocked) = (next, door, unlocked);
        });

    // PlayerScene as the menu loads it, then the first level through LoadSceneManager.
    static GameObject Begin()
    {
        Host.RegisterScene("PlayerScene", () =>
        {
            Player(Vector3.zero);
            var m = new GameObject("Managers", typeof(Animator), typeof(SuperSecretScriptOWO)).AddComponent<LoadSceneManager>();
            m.FirstScene = "Level1";
            m.anim = m.GetComponent<Animator>();
            m.loadingScreen = new GameObject("Loading", typeof(Image)).GetComponent<Image>();
            m.loadingScreen.color = new Color(0, 0, 0, 1);
            // Six entries cover door indexes 0 through 5, the two values the levels use.
            m.gameObject.AddComponent<SceneLockManager>().doorsUnlocked = new bool[6];
        });
        Level("Level1", 0, new Vector3(50, 50, 0), 5, "Level2", false);
        Level("Level2", 5, new Vector3(-300, 0, 0), 0, "Level1", true);
        Load("PlayerScene");
        LoadSceneManager.Instance.startFirstScene();
        Host.Step(10);
        return GameObject.Find("Player");
    }

    static void Touch(GameObject player, GameObject door)
    {
        player.transform.position = door.transform.position;
        Host.Step(10);
    }

    [Fact]
    public void FirstSceneLoadsAndDoorsUnlockedByKLoadTheNextSceneAtTheirStartPointAndStayUnlocked()
    {
        var player = Begin();
        Assert.True(Loaded("Level1"));
        Assert.Equal(new Vector3(50, 50, 0), player.transform.position);
        var door = GameObject.Find("Door");
        Touch(player, door);
        // The door was built locked, so touching it leaves Level2 unloaded.
        Assert.False(Loaded("Level2"));
        // Stepping off the door first means the next Touch enters its trigger again.
        player.transform.position = Vector3.zero;
        Host.Step();
        Tap(KeyCode.K);
        Touch(player, door);
        Assert.True(Loaded("Level2"));
        Assert.False(Loaded("Level1"));
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(-300, 0, 0), player.transform.position);
        Touch(player, GameObject.Find("Door"));
        Assert.True(Loaded("Level1"));
        Assert.False(Loaded("Level2"));
        Assert.Equal(new Vector3(50, 50, 0), player.transform.position);
        // Level1's door is registered with unlocked false, so true here shows that the K unlock
        // lasted through the unload and reload.
        Assert.True(GameObject.Find("Door").GetComponent<Doorway>().unlocked);
    }

    [Fact]
    public void DeathReloadsTheSceneWithFullHealthAndTheVialsKept()
    {
        var player = Begin();
        var pc = player.GetComponent<PlayerController>();
        var vials = player.GetComponent<VialManager>();
        (vials.FullVials, vials.Blood) = (2, 30);
        var oldStart = GameObject.Find("PlayerStartPoint0");
        // Moving the player away from its start point makes the return to (50, 50, 0) after the
        // reload visible.
        player.transform.position = new Vector3(-100, 0, 0);
        pc.ModHealth(-100);
        Host.Step(10);
        // The old start point has been destroyed, so Level1 was reloaded and not kept.
        Assert.True(oldStart == null);
        Assert.True(Loaded("Level1"));
        Assert.Equal(new Vector3(50, 50, 0), player.transform.position);
        Assert.Equal(100, pc.HP);
        Assert.False(pc.isDead);
        Assert.Equal((2, 30f), (vials.FullVials, vials.Blood));
    }

    [Fact]
    public void KilledEnemyLeavesABloodPoolAndLowersItsRoomTally()
    {
        Host.AddResource("Blood Pool", Host.MakePrefab(new GameObject("Blood Pool")));
        Host.RegisterScene("Room", () =>
        {
            var room = new GameObject("Room", typeof(BoxCollider2D));
            // A 400 by 400 trigger around the origin puts the enemy at (20, 10) inside the room,
            // which gives the expected tally of one.
            room.GetComponent<BoxCollider2D>().size = new Vector2(400, 400);
            room.GetComponent<BoxCollider2D>().isTrigger = true;
            room.AddComponent<SpawningController>().routePoints = new[] { new GameObject("P").transform };
            var e = new GameObject("Enemy", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(NavMeshAgent2D));
            e.transform.position = new Vector3(20, 10, 0);
            e.GetComponent<CircleCollider2D>().isTrigger = true;
            e.AddComponent<EnemyController>().vialDropPercentage = 0;
        });
        Load("Room");
        Host.Step();
        var room = Object.FindObjectOfType<SpawningController>();
        var enemy = Object.FindObjectOfType<EnemyController>();
        Assert.Equal(1, room.enemyCount);
        // A negative amount takes 100 health. The test expects the death to drop the tally to zero
        // and to spawn a clone of the registered Blood Pool where the enemy stood.
        enemy.GetHit(-100);
        Host.Step();
        Assert.Equal(0, room.enemyCount);
        Assert.Equal((Vector2)enemy.transform.position, (Vector2)GameObject.Find("Blood Pool(Clone)").transform.position);
    }

    [Fact]
    public void BrokenRockBreaksItsLinkedRocksAndShowsOnlyWithItsScene()
    {
        var sprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 4, 4), new Vector2(.5f, .5f));
        Host.RegisterScene("Cave", () =>
        {
            // Two rocks share link x and one has y. After Break, the check expects both x rocks'
            // colliders off and the y rock's collider on.
            foreach (string link in new[] { "x", "x", "y" })
            {
                var go = new GameObject("Rock", typeof(EdgeCollider2D));
                var sa = go.AddComponent<SimpleAnimator>();
                (sa.enabled, sa.DestroyOnEnd, sa.Loops) = (false, false, 1);
                Set(sa, "Sprites", new[] { sprite });
                go.AddComponent<RockCracker>().LinkTag = link;
            }
        });
        Host.RegisterScene("Other", () => { });
        Load("Cave");
        var rocks = Object.FindObjectsOfType<RockCracker>();
        rocks[0].Break();
        Host.Run(0.5f);
        Assert.Equal(new[] { false, false, true }, rocks.Select(r => r.GetComponent<EdgeCollider2D>().enabled));
        SceneManager.UnloadSceneAsync("Cave");
        Host.Step();
        // After Cave is unloaded, the rocks still exist but are inactive.
        Assert.All(rocks, r => Assert.True(r != null && !r.gameObject.activeSelf));
        Load("Other");
        // FindObjectsOfType skips inactive objects, so no rock shows while another scene is
        // loaded.
        Assert.Empty(Object.FindObjectsOfType<RockCracker>());
        Load("Cave");
        var shown = Object.FindObjectsOfType<RockCracker>();
        // Reloading Cave shows the same rock instances again, with their broken colliders kept.
        Assert.Equal(rocks, shown);
        Assert.Equal(new[] { false, false, true }, shown.Select(r => r.GetComponent<EdgeCollider2D>().enabled));
        SceneManager.UnloadSceneAsync("Cave");
        Host.Step();
        Assert.Empty(Object.FindObjectsOfType<RockCracker>());
    }
}
