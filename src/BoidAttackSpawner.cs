/*
 * Each frame, records the direction the object moved since its last recorded position into _dir.
 * At start it also caches the sibling LeechController and the scene's UnlocksManager.
 */
using UnityEngine;
public class BoidAttackSpawner : MonoBehaviour
{
    private LeechController controller;

    private UnlocksManager unlocksManager;
    private Vector2 oldPos;

    // Critical Hit boosters
    public bool CH_Spell;

    private Vector2 _dir;

    void Start()
    {
        controller = this.gameObject.GetComponent<LeechController>();
        unlocksManager = FindObjectOfType<UnlocksManager>();

        this.oldPos = this.transform.position;
    }


    void Update()
    {
        // _dir changes only on frames where the object moved, so a standing object keeps its last
        // nonzero step.
        if(this.transform.position != (Vector3) oldPos) {
            _dir = (Vector2) this.transform.position - oldPos;

            oldPos = this.transform.position;
        }
    }
}
