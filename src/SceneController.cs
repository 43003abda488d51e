/*
 * Caps how many blood pools exist. Pools register into a first-in-first-out queue, and
 * BloodPoolController's OnDestroy lowers the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneController : MonoBehaviour
{
    public int maxNumBloodPools;
    public int currentNumBloodPools;
    private Queue<GameObject> bloodPools;

    public static SceneController Instance { get; set; }
    private void Awake()
    {
        Instance = this;
        bloodPools = new Queue<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        if (currentNumBloodPools >= maxNumBloodPools)
        {
            // With a cap of 3, registering the third pool destroys the oldest one on the next
            // Update.
            GameObject pool = bloodPools.Dequeue();
            if (pool.GetComponent<BloodPoolController>())
            {
                Destroy(pool); // goodbye
            }
        }
    }

    public void addBloodPoolToQueue(GameObject pool)
    {
        bloodPools.Enqueue(pool);
        currentNumBloodPools++;
    }
}
