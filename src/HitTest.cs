using UnityEngine;

/// <summary>
/// Test target that shows a spell hit by changing its sprite's colour.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class HitTest : MonoBehaviour
{
    public void ChangeColor()
    {
        GetComponent<SpriteRenderer>().color = new Color(Random.value, Random.value, Random.value);
    }
}
