using System.Collections.Generic;
using UnityEngine;

// This script updates a PolygonCollider2D to match its (Sprite) Renderer based on its Sprite's Physics Shapes
[RequireComponent(typeof(PolygonCollider2D), typeof(SpriteRenderer))]
public class ColliderUpdater : MonoBehaviour
{
    public bool AutoUpdate = true;

    private PolygonCollider2D PC;
    private SpriteRenderer SR;

    // Caches Vector2 arrays so we don't need to fetch them every frame

    // "Minor class" for returning an array, and bools of whether this has been mirrored yet or not
    private class Paths
    {
        /// <summary>
        /// Tracks whether Shapes currently hold x or y negated vertices, so flips apply as a toggle
        /// and not from the source shape.
        /// </summary>
        public bool mirroredX;
        public bool mirroredY;
        public Vector2[][] Shapes;

        public Paths(int count)
        {
            Shapes = new Vector2[count][];
        }
    }

    /// <summary>
    /// Shared per-sprite cache. Refresh flips the cached arrays in place to match this renderer's
    /// flip flags.
    /// </summary>
    private Dictionary<Sprite, Paths> Lookup = new Dictionary<Sprite, Paths>();
    // We store a reference (where we reuse if it already exists)
    // and once it's been mirrored, we swap the booleans.
    // The problem exists in how the Renderer can flip vertically (x)
    // or horizontally (y), but it's stored via a Dictionary per-sprite
    // but mirroring is handled on the MonoBehaviour level so we need to
    // perform logic outside the Dictionary and per-MonoBehaviour that
    // applies to the Renderer, but that logic needs to be Sprite-dependent.

    void Awake()
    {
        PC = GetComponent<PolygonCollider2D>();
        SR = GetComponent<SpriteRenderer>();
    }

    private Sprite LastSprite;

    void LateUpdate()
    {
        if (AutoUpdate)
        {
            // Only a change to another sprite triggers Refresh; a cleared sprite keeps the last
            // shape. A flip change alone needs a manual Refresh call.
            if (SR.sprite != LastSprite)
            {
                LastSprite = SR.sprite;
                if (LastSprite) Refresh();
            }
        }
    }

    public void Refresh()
    {
        Paths path = GetPhysicsPaths(SR.sprite);
        Vector2[][] paths = path.Shapes;
        // Negates only when the flag differs from the cached state, so repeated calls never
        // double-flip.
        if (SR.flipX != path.mirroredX)
        {
            path.mirroredX = !path.mirroredX;
            for (int p = 0; p < paths.Length; p++)
            {
                for (int v = 0; v < paths[p].Length; v++)
                {
                    paths[p][v].x *= -1;
                }
            }
        }

        if (SR.flipY != path.mirroredY)
        {
            path.mirroredY = !path.mirroredY;
            for (int p = 0; p < paths.Length; p++)
            {
                for (int v = 0; v < paths[p].Length; v++)
                {
                    paths[p][v].y *= -1;
                }
            }
        }

        // pathCount is set before SetPath so that stale extra paths from a previous sprite are
        // dropped.
        PC.pathCount = paths.Length;
        for (int p = 0; p < paths.Length; p++)
        {
            PC.SetPath(p, paths[p]);
        }
    }

    private Paths GetPhysicsPaths(Sprite sprite)
    {
        // Shapes are read from the sprite once and reused for every later call with the same
        // sprite.
        if (!Lookup.ContainsKey(sprite))
        {
            int count = sprite.GetPhysicsShapeCount();

            // Create the Shape-Lookup set  with a length of "count"
            Lookup.Add(sprite, new Paths(count));
            // Create a persistent list we'll re-Clear
            List<Vector2> vertexList = new List<Vector2>();
            for (int i = 0; i < count; i++)
            {
                vertexList.Clear();
                sprite.GetPhysicsShape(i, vertexList);
                // Create the array and CHAM it into our list
                Lookup[sprite].Shapes[i] = vertexList.ToArray();
            }
        }

        return Lookup[sprite];
    }
}
