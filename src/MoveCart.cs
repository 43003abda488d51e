using UnityEngine;

public class MoveCart : MonoBehaviour
{
    public float Duration;
    private float StartTime;
    public Transform Destination;
    private Vector3 OrigPos;

    // Start is called before the first frame update
    void Start()
    {
        StartTime = Time.time;
        OrigPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Unclamped, so the cart keeps moving past Destination once elapsed time exceeds Duration.
        // A Duration of zero gives a non-finite factor.
        transform.position = Vector3.LerpUnclamped(OrigPos, Destination.position, (Time.time - StartTime) / Duration);
    }
}
