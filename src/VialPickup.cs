/*
 * A pickup that bobs in place, hands Amount of blood to the first collider with a VialManager,
 * then destroys itself.
 */
using UnityEngine;

public class VialPickup : MonoBehaviour
{
    public float Amount = 500;
    public float FloatSpeed = 8f;
    public float FloatAmp = 1.5f;
    public float Randomness = 0.2f;

    public Vector3 TargetPos;

    void Start()
    {
        // With Randomness 0.2, a FloatSpeed of 8 becomes a value between 6.4 and 9.6, so pickups
        // do not bob in step.
        FloatSpeed *= Random.Range(1 - Randomness, 1 + Randomness);
        FloatAmp *= Random.Range(1 - Randomness, 1 + Randomness);
        TargetPos = transform.position;
    }

    void Update()
    {
        transform.position = TargetPos + Mathf.Sin(Time.time * FloatSpeed) * FloatAmp * Vector3.up;
    }

    void OnTriggerEnter2D(Collider2D c2d)
    {
        var vialController = c2d.GetComponent<VialManager>();
        if (vialController)
        {
            vialController.AddBlood(Amount);
            Destroy(gameObject);
        }
    }
}
