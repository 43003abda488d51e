using UnityEngine;

namespace TestingScript
{
    /// <summary>
    /// Marks an object that SpellInventory drives for testing.
    /// </summary>
    public class TestingMinion : MonoBehaviour
    {
    }
}
