using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Breakable rock that lives across scene loads, shown only while its own scene is loaded; rocks
/// that share a LinkTag break together.
/// </summary>
public class RockCracker : MonoBehaviour
{
    public string LinkTag;
    public bool StartBroken;

    private Scene Scene;

    private void Awake()
    {
        Scene = gameObject.scene;
        // Kept alive across loads; the handlers below show it only while its home scene is loaded.
        // A reload of that scene has a new handle, so it is matched by name, and the rocks the
        // reload builds give way to the kept ones.
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += (s, m) =>
        {
            if (this && s.name == Scene.name)
            {
                gameObject.SetActive(true);
                foreach (RockCracker rc in FindObjectsOfType<RockCracker>())
                    if (rc.Scene == s && s != Scene)
                        Destroy(rc.gameObject);
            }
        };
        SceneManager.sceneUnloaded += (s) =>
        {
            if (this && s.name == Scene.name)
                gameObject.SetActive(false);
        };
        if (StartBroken) Break();
        // A rock broken in one saved state breaks every rock with the same tag when the rock
        // wakes.
        foreach (RockCracker rc in FindObjectsOfType<RockCracker>())
            if (!string.IsNullOrWhiteSpace(LinkTag) && rc.LinkTag == LinkTag && rc.StartBroken)
                Break();
    }

    public void Break()
    {
        print(System.Environment.StackTrace);
        SimpleAnimator animator = GetComponent<SimpleAnimator>();
        animator.enabled = true;
        animator.OnEnd += () =>
        {
            // The collider turns off only when the break animation ends, so the path opens after
            // the animation.
            GetComponent<EdgeCollider2D>().enabled = false;
        };
        // Set before the loop so linked rocks skip this one and the calls do not repeat forever.
        StartBroken = true;
        foreach (RockCracker rc in FindObjectsOfType<RockCracker>())
            if (!string.IsNullOrWhiteSpace(LinkTag) && rc.LinkTag == LinkTag && !rc.StartBroken)
                rc.Break();
    }
}
