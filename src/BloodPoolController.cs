using UnityEngine;

public class BloodPoolController : MonoBehaviour
{
    
    // Start is called before the first frame update
    void Start()
    {
        // Registered in Start, after SceneController.Awake has created the queue.
        SceneController.Instance.addBloodPoolToQueue(this.gameObject);
    }

    void OnDestroy()
    {
        // Guarded because SceneController may already be destroyed, e.g. while the scene unloads.
        if (SceneController.Instance)
        {
            SceneController.Instance.currentNumBloodPools--;
        }

    }
}
