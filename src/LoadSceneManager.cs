/*
 * Drives additive scene changes behind a fading loading screen and places the player at the
 * arrival point. Load starts FadeInAndLoad, which waits for the screen to be fully opaque, makes
 * sure PlayerScene is loaded, loads the target scene and makes it active. It then waits for two
 * flags. fadeIn is set by FadeOutAndUnload after the old scene is unloaded, and playerInPosition
 * is set by Update once the new scene is loaded and loadingTime has elapsed. Reload chains an
 * unload, a restore of the player and a Load of the same scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadSceneManager : MonoBehaviour
{
    public string FirstScene;
    [HideInInspector]public string CurrentScene;
    private string QueuedScene;
    public float loadingTime;
    public Image loadingScreen;
    public Animator anim;
    private bool loading = false;
    private float loadingCurr;
    private int doorIndex;
    public bool fadeIn;
    bool playerInPosition;
    int fullVials;
    float blood;
    public bool inCombat = false;

    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one other scripts reach.
    /// </summary>
    public static LoadSceneManager Instance { get; set; } // for easier access than Singleton

    void Awake()
    {
        Instance = this;
    }

    public void startFirstScene()
    {
        StartCoroutine(loadFirstScene());
    }

    IEnumerator loadFirstScene()
    {
        Load(FirstScene, doorIndex);
        yield return SceneManager.GetSceneByName(FirstScene).isLoaded;
        SetActiveScene(FirstScene);
        CurrentScene = FirstScene;
        loading = false;
        fullVials = 0;
        blood = 0;
    }

    private void Update()
    {
        // A scene that was not yet loaded when it was to be made active is retried every frame.
        if (QueuedScene != null)
        {
            SetActiveScene(QueuedScene);
        }

        if (loading)
        {
            if (SceneManager.GetSceneByName(CurrentScene).isLoaded)     // wait until next scene loaded
            {
                loadingCurr -= Time.deltaTime;  // wait till loading screen wore ofd

                if (loadingCurr <= 0)
                {
                    GameObject player = GameObject.Find("Player");
                    if (player)     // new scene loaded, now move player to correct starting position in the new scene.
                    {
                        PlayerController P = player.GetComponent<PlayerController>();
                        // The arrival point is found by name from the door index; for example,
                        // index 2 looks for "PlayerStartPoint2". z is then forced to 0.
                        P.transform.position = GameObject.Find("PlayerStartPoint" + doorIndex).transform.position;
                        P.transform.position = new Vector3(P.transform.position.x, P.transform.position.y, 0);
                        fullVials = player.GetComponent<VialManager>().FullVials;
                        blood = player.GetComponent<VialManager>().Blood;
                        player.GetComponent<PlayerController>().slimePool = false;
                        // Clears slowdown state the old scene may have left, as ResetPhysics also
                        // does when the player leaves a blood pool.
                        player.GetComponent<Phys2DMovement>().ResetPhysics();


                        GameObject healParticle = GameObject.Find("HealingParticle(Clone)");
                        if (healParticle)
                        {
                            Destroy(healParticle);
                        }


                        // Releases the wait near the end of FadeInAndLoad.
                        playerInPosition = true;
                    }
                    loading = false;
                }
            }
        }

    }

    public void Load(string sceneName, int index)
    {
        StartCoroutine(FadeInAndLoad(sceneName, index));
    }

    public void Unload(string sceneName)
    {
        if (SceneManager.GetSceneByName(sceneName).isLoaded)
        {
            StartCoroutine(FadeOutAndUnload(sceneName));
        }
    }

    public void Reload(string sceneName, int fullVials, float blood)    // unload and reload scene that the player is in. Used when player dies and is respawned to start of the scene
    {
        StartCoroutine(FadeAndReload(sceneName, fullVials, blood));
    }

    private void SetActiveScene(string sceneName)
    {
        if (SceneManager.GetSceneByName(sceneName).isLoaded)
        {
            Debug.Log("ACTIVE SCENE: " + sceneName);
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
            QueuedScene = null;
        }
        else
        {
            // Update keeps calling this until the scene reports it is loaded.
            QueuedScene = sceneName;
        }
    }

    IEnumerator FadeOutAndUnload(string sceneName)
    {
        anim.SetTrigger("FadeOut");
        // Alpha is compared for exact equality, so the fade animation must end at exactly 1.
        yield return new WaitUntil(() => loadingScreen.color.a == 1);

        SceneManager.UnloadSceneAsync(sceneName);
        yield return !SceneManager.GetSceneByName(sceneName).isLoaded;
        // Paired with playerInPosition, this lets FadeInAndLoad trigger the fade-in.
        fadeIn = true;
    }

    IEnumerator FadeInAndLoad(string sceneName, int index)
    {
        yield return !SceneManager.GetSceneByName(sceneName).isLoaded;
        yield return new WaitUntil(() => loadingScreen.color.a == 1);


        if (!SceneManager.GetSceneByName("PlayerScene").isLoaded)
        {
            SceneManager.LoadSceneAsync("PlayerScene", LoadSceneMode.Additive);
        }
        yield return SceneManager.GetSceneByName("PlayerScene").isLoaded;




        Debug.Log("LOADING " + sceneName);
        SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        // Set as soon as the load starts, which lets Update begin polling this scene's loaded
        // state.
        CurrentScene = sceneName;

        loading = true;
        loadingCurr = loadingTime;
        doorIndex = index;

        yield return SceneManager.GetSceneByName(sceneName).isLoaded;
        SetActiveScene(sceneName);
        // Door state is restored from SceneLockManager only after the new scene is active.
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == sceneName);   // make sure active scene has been changed

        // set up locked doors
        SceneLockManager.Instance.UnlockDoorsOnScene();

        yield return new WaitUntil(() => fadeIn && playerInPosition);
        playerInPosition = false;
        anim.SetTrigger("FadeIn");
        fadeIn = false;

        // Make sure there is only one Audio Listener
        var listeners = FindObjectsOfType<AudioListener>();
        // Keeps the first listener found and destroys the rest, or creates one when none exist.
        if (listeners.Length == 0)
        {
            new GameObject("AudioListener", typeof(AudioListener));
        }
        for (int i = 1; i < listeners.Length; i++)
        {
            Object.Destroy(listeners[i]);
        }
    }

    IEnumerator FadeAndReload(string sceneName, int fullVials, float blood)
    {
        Unload(CurrentScene);
        yield return !SceneManager.GetSceneByName(CurrentScene).isLoaded;
        yield return new WaitUntil(() => loadingScreen.color.a == 1);

        // reload player back to not dead state.
        GameObject player = GameObject.Find("Player");
        if (player)
        {
            // The player is restored to full HP, with the vial and blood values that were passed
            // in.
            player.GetComponent<MobController>().HP = player.GetComponent<MobController>().HPMax;
            player.GetComponent<MobController>().isDead = false;
            player.GetComponent<VialManager>().FullVials = fullVials;
            player.GetComponent<VialManager>().Blood = blood;
            player.GetComponent<PlayerController>().StopFalling();
        }
        // Reuses the index of the last door entered, so the player respawns at that same arrival
        // point.
        Load(sceneName, doorIndex);

        // RESET SCALE
        GameObject.FindObjectOfType<PlayerController>().transform.localScale = Vector3.one;
    }



}
