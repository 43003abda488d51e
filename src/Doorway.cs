/*
 * A door that, when unlocked and touched by the player, loads nextScene with this door's index as
 * the arrival point and then unloads the scene being left.
 */
using UnityEngine;

public class Doorway : MonoBehaviour
{
    public bool unlocked;
    public string nextScene;
    public int index;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (unlocked)
        {
            if (collision.gameObject.GetComponent<PlayerController>())
            {
                if(index == 5)
                {
                    UnlockDoor();
                }


                // Read before Load, whose coroutine later sets CurrentScene to nextScene.
                string curr = LoadSceneManager.Instance.CurrentScene;
                if (nextScene != null)
                {
                    LoadSceneManager.Instance.Load(nextScene, index);
                }

                if (curr != null)
                {
                    LoadSceneManager.Instance.Unload(curr);
                }
            }
        }
    }

    public void UnlockDoor()
    {
        unlocked = true;
        SceneLockManager.Instance.doorsUnlocked[index] = true;
    }
}
