/*
 * While FollowBoss is set, the shadow turns navigation off and places itself at the deer boss's
 * position plus Offset. Otherwise it paths toward AttackPoint, or toward the player's position
 * when AttackPoint is null.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
    private NavMeshAgent2D Navi;
    private Transform Player;
    private Transform Boss;
    public bool FollowBoss = true;

    public Vector2? AttackPoint;
    public Vector3 Offset;
    public Vector2 Target;

    void Awake()
    {
        Navi = GetComponent<NavMeshAgent2D>();
        Player = FindObjectOfType<PlayerController>().transform;
        Boss = FindObjectOfType<DeerBoss>().transform;
    }
    void Update()
    {
        if (!FollowBoss)
        {
            Navi.enabled = true;
            Target = (AttackPoint == null) ? (Vector2)Player.position : (Vector2)AttackPoint;
            Navi.SetDestination(Target);
        }

    }

    /// <summary>
    /// Placing the shadow in LateUpdate uses the boss's position after every Update of this frame
    /// has run.
    /// </summary>
    void LateUpdate()
    {
        if (FollowBoss)
        {
            Navi.enabled = false;
            transform.position = Boss.position + Offset;
        }
    }
}
