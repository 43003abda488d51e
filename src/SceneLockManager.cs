using UnityEngine;

/// <summary>
/// Keeps per-door unlock state by index across scene loads; doors in a newly loaded scene read it
/// here.
/// </summary>
public class SceneLockManager : MonoBehaviour
{
    public static SceneLockManager Instance { get; set; } // for easier access than Singleton

    public bool[] doorsUnlocked; // true = "doors unlocked", false = "doors locked"

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Called after each load, once the new scene is active.
    /// </summary>
    public void UnlockDoorsOnScene()
    {
        GameObject[] doors = GameObject.FindGameObjectsWithTag("Door");
        foreach (GameObject _door in doors)
        {
            Doorway door = _door.GetComponent<Doorway>();
            if(door)
            {
                // Every Doorway index must lie within doorsUnlocked or this throws.
                if (doorsUnlocked[door.index]) // unlock door if current scene has unlocked doors
                {
                    door.UnlockDoor();
                }
            }
        }
    }
}
