/*
 * Raises the inspector-assigned CollisionEnter event on every 2D collision.
 */
using UnityEngine;
using UnityEngine.Events;

public class SimpleCollision : MonoBehaviour
{
    public UnityEvent CollisionEnter;

    void OnCollisionEnter2D()
    {
        CollisionEnter.Invoke();
    }
}
