/*
 * Pressing K marks every entry in SceneLockManager's door array as unlocked, then unlocks each
 * Door-tagged Doorway currently loaded.
 */
using UnityEngine;

public class SuperSecretScriptOWO : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("k"))
        {
            // This is the manager's own array, so later scene loads also see every door unlocked
            // through UnlockDoorsOnScene.
            bool[] doorsUnlocked = SceneLockManager.Instance.doorsUnlocked;
            for (int i = 0; i < doorsUnlocked.Length; i++)
            {
                doorsUnlocked[i] = true;  // unlock all doors
            }

            GameObject[] doors = GameObject.FindGameObjectsWithTag("Door");
            Debug.Log(doors);
            foreach (GameObject _door in doors)
            {
                Doorway door = _door.GetComponent<Doorway>();
                if (door)
                {
                    // After the loop every index is set, so each door whose index lies inside the
                    // array unlocks.
                    if (doorsUnlocked[door.index]) // unlock door if current scene has unlocked doors
                    {
                        door.UnlockDoor();
                    }
                }
            }

            Debug.Log("ALL DOORS HAVE BEEN UNLOCKED");
        }

    }

    private void UnloadAndLoadScenes(string nextScene, int doorway_index)
    {
        // Same order as Doorway: read the current scene, start loading the next one, then unload
        // the old one.
        string curr = LoadSceneManager.Instance.CurrentScene;
        if (nextScene != null)
        {
            LoadSceneManager.Instance.Load(nextScene, doorway_index);
        }

        if (curr != null)
        {
            LoadSceneManager.Instance.Unload(curr);
        }
    }
}
