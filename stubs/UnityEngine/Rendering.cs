// Part of the plain stand-in for the Unity engine: animators, renderers, sprites, textures, materials, lights and particles as plain state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class AnimationClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip clipValue;
        public AnimationClip clip => clipValue;
    }

    public class Animator : Behaviour
    {
        // Runtime state, not serialized: a clone starts with no parameters set.
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly HashSet<string> triggers = new HashSet<string>();
        static readonly AnimationClip defaultClip = new AnimationClip { name = "Default" };
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// A parameter the controller lacks is simply stored here, while Unity logs a warning and
        /// ignores it. Triggers set here are never cleared, whereas Unity resets one when a
        /// transition consumes it.
        /// </summary>
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetInteger(string name, int value) => ints[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;

        /// <summary>
        /// The result is always one 1-second clip named Default, whatever the layer or controller.
        /// Unity reports the clips of the state that is actually playing, and none when nothing
        /// plays.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
            => new[] { new AnimatorClipInfo { clipValue = defaultClip } };
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        static Texture2D white;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public static Texture2D whiteTexture => white ??= new Texture2D(4, 4) { name = "UnityWhite" };
    }

    public class Material : Object
    {
        internal Renderer owner;
        public Color color = Color.white;
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        Sprite() { }

        // pivot is given as a fraction of the rectangle, as in Unity; Sprite.pivot gives it in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 1f)
            => new Sprite
            {
                texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = "",
            };

        public int GetPhysicsShapeCount() => 1;

        // The rectangle's outline around the pivot, counter-clockwise from the bottom left.
        public int GetPhysicsShape(int shapeIdx, List<Vector2> physicsShape)
        {
            if (shapeIdx != 0) throw new IndexOutOfRangeException("shapeIdx");
            float s = 1f / pixelsPerUnit, x0 = -pivot.x * s, y0 = -pivot.y * s, x1 = x0 + rect.width * s, y1 = y0 + rect.height * s;
            physicsShape.Clear();
            physicsShape.Add(new Vector2(x0, y0));
            physicsShape.Add(new Vector2(x1, y0));
            physicsShape.Add(new Vector2(x1, y1));
            physicsShape.Add(new Vector2(x0, y1));
            return 4;
        }
    }

    public class Renderer : Component
    {
        Material materialValue;
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        // Each renderer gets its own material; a clone makes its own copy on first use.
        public Material material
        {
            get
            {
                if (materialValue is null || !ReferenceEquals(materialValue.owner, this))
                    materialValue = new Material { owner = this, color = materialValue?.color ?? Color.white, name = "Default-Material (Instance)" };
                return materialValue;
            }
            set => materialValue = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, new Vector3(0, 0, 1) };

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.GetPosition index out of bounds!"); return Vector3.zero; }
            return positions[index];
        }

        public void SetPositions(Vector3[] newPositions)
        {
            for (int i = 0; i < newPositions.Length && i < positions.Length; i++) positions[i] = newPositions[i];
        }
    }

    public class TextMesh : Component { }

    public class CanvasRenderer : Component { }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        /// <summary>
        /// This does nothing and no particles are emitted, unlike Unity's Play, which starts the
        /// system.
        /// </summary>
        public void Play() { }
    }
}
