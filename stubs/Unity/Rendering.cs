// Stand-in for Unity's cameras and rendering: there is no renderer, so textures, materials and the cursor keep what
// the scripts give them, and a camera only turns screen points into rays (perspective, 60 degrees, 1920x1080).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Screen points become rays from a camera with a fixed field of view; textures, materials and
    /// the cursor only hold what scripts set.
    /// </summary>
    public enum CursorMode { Auto }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public RenderTexture targetTexture;

        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // from the camera's position through that screen point
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float width = Display.main.systemWidth, height = Display.main.systemHeight, tan = MathF.Tan(fieldOfView * MathF.PI / 360);
            var direction = new Vector3((pos.x / width * 2 - 1) * tan * width / height, (pos.y / height * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public class Display
    {
        public static Display main { get; } = new();
        /// <summary>
        /// Fixed at 1920x1080 in this stub; Unity reports the real display size.
        /// </summary>
        public int systemWidth => 1920;
        public int systemHeight => 1080;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

        public void Release() { }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new();
        public Texture mainTexture;

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.GetValueOrDefault(nameID);
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new();

        public static int PropertyToID(string name) => ids.TryGetValue(name, out var id) ? id : ids[name] = ids.Count + 1;
    }

    public class Renderer : Component
    {
        public Material[] materials = { new Material() };
        public Material material => materials[0];
    }

    public class MeshRenderer : Renderer { }

    public static class Cursor
    {
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => (Cursor.texture, Cursor.hotspot) = (texture, hotspot);
    }
}
