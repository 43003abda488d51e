// A small working replacement for the 2D nav agent: walks its transform straight toward destination.
using UnityEngine;

public class NavMeshAgent2D : MonoBehaviour
{
    public float speed = 3.5f;
    public float acceleration = 8f;
    public float stoppingDistance = 0f;

    bool hasDestination;
    Vector2 target;
    float currentSpeed;
    Vector2 moving;
    int lastFrame = int.MinValue;

    public Vector2 destination
    {
        get => hasDestination ? target : (Vector2)transform.position;
        set { target = value; hasDestination = true; }
    }

    public Vector2 velocity => enabled && lastFrame >= Time.frameCount - 1 ? moving : Vector2.zero;

    public bool SetDestination(Vector2 v)
    {
        destination = v;
        return true;
    }

    // The straight path is planned afresh every frame, so there is nothing more to redo here.
    public void ChangePath() { }

    void Update()
    {
        if (lastFrame < Time.frameCount - 1) currentSpeed = 0;
        lastFrame = Time.frameCount;
        Vector3 pos = transform.position;
        Vector2 to = destination - (Vector2)pos;
        float dist = to.magnitude;
        if (!hasDestination || dist <= stoppingDistance || dist <= 0f)
        {
            currentSpeed = 0;
            moving = Vector2.zero;
            return;
        }
        float dt = Time.deltaTime;
        currentSpeed = Mathf.Min(currentSpeed + acceleration * dt, speed);
        if (currentSpeed < 0) currentSpeed = 0;
        Vector2 dir = to / dist;
        moving = dir * currentSpeed;
        Vector2 step = dir * Mathf.Min(currentSpeed * dt, dist);
        transform.position = new Vector3(pos.x + step.x, pos.y + step.y, pos.z);
    }
}
