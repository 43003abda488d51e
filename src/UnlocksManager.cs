using UnityEngine;

/// <summary>
/// Holds what the player has unlocked; the melee attacks read the crit level from it.
/// </summary>
public class UnlocksManager : MonoBehaviour
{
    /// <summary>
    /// Crit level against enemies: 0, 1 or 2.
    /// </summary>
    public int CHEnemies;
}
