// Part of the plain stand-in for the Unity engine: Camera (1 pixel = 1 world unit), Screen, Cursor, Application and GUI.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // The screen's centre is at the camera's x, y; z passes through unchanged.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(position.x - Screen.width / 2f + c.x, position.y - Screen.height / 2f + c.y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(position.x - c.x + Screen.width / 2f, position.y - c.y + Screen.height / 2f, position.z);
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum CursorMode { Auto, ForceSoftware }

    // There is no cursor to draw.
    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class Application
    {
        public static bool IsPlaying(Object obj) => true;
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    // What one GUI.DrawTexture call drew.
    internal readonly record struct DrawnTexture(Rect rect, Texture texture, Color color);

    public static class GUI
    {
        internal static readonly List<DrawnTexture> drawn = new List<DrawnTexture>();

        public static void DrawTexture(Rect position, Texture image) => drawn.Add(new DrawnTexture(position, image, Color.white));

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect,
            Color color, float borderWidth, float borderRadius) => drawn.Add(new DrawnTexture(position, image, color));
    }
}
