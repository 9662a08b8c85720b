// Stand-in of the Unity engine for running the game's scripts without Unity: rendering state
// without a renderer (materials, renderers, meshes, lights, cameras, GUI labels).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine;

public class Shader : Object
{
    static readonly Dictionary<string, int> ids = new();
    public static int PropertyToID(string name)
    {
        // IDs are handed out in order of first use, starting at 1, so their values differ from
        // Unity's; only the same name mapping to the same ID within one process can be relied on.
        if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
        return id;
    }
}

public class Texture : Object { }

// Property values (floats, Vector4 colours and vectors, textures) are keyed by Shader.PropertyToID.
public class Material : Object
{
    internal Dictionary<int, object> props = new();
    HashSet<string> keywords = new();
    internal Renderer owner; // the renderer whose .material made this copy

    public Material(Shader shader) { this.shader = shader; name = ""; }
    public Material(Material source)
    {
        name = source.name;
        shader = source.shader;
        renderQueue = source.renderQueue;
        props = new Dictionary<int, object>(source.props);
        keywords = new HashSet<string>(source.keywords);
    }

    public Shader shader { get; set; }
    public int renderQueue { get; set; } = 2000;

    internal static T Get<T>(Dictionary<int, object> props, int id, T otherwise) => props.TryGetValue(id, out var v) && v is T t ? t : otherwise;
    public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
    public void SetFloat(int nameID, float value) => props[nameID] = value;
    public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
    public float GetFloat(int nameID) => Get(props, nameID, 0f);
    public void SetColor(string name, Color value) => SetVector(name, value);
    public void SetColor(int nameID, Color value) => SetVector(nameID, value);
    public Color GetColor(string name) => GetVector(name);
    public Color GetColor(int nameID) => GetVector(nameID);
    public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
    public void SetVector(int nameID, Vector4 value) => props[nameID] = value;
    public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
    public Vector4 GetVector(int nameID) => Get(props, nameID, default(Vector4));
    public void SetTexture(string name, Texture value) => props[Shader.PropertyToID(name)] = value;
    public Texture GetTexture(string name) => Get<Texture>(props, Shader.PropertyToID(name), null);

    // Scale and offset live in "<name>_ST" as (scale.x, scale.y, offset.x, offset.y), as in Unity.
    Vector4 ST(string name) => Get(props, Shader.PropertyToID(name + "_ST"), new Vector4(1, 1, 0, 0));
    public void SetTextureScale(string name, Vector2 value) { var v = ST(name); SetVector(name + "_ST", new Vector4(value.x, value.y, v.z, v.w)); }
    public void SetTextureOffset(string name, Vector2 value) { var v = ST(name); SetVector(name + "_ST", new Vector4(v.x, v.y, value.x, value.y)); }
    public Vector2 GetTextureScale(string name) { var v = ST(name); return new Vector2(v.x, v.y); }
    public Vector2 GetTextureOffset(string name) { var v = ST(name); return new Vector2(v.z, v.w); }

    public void EnableKeyword(string keyword) => keywords.Add(keyword);
    public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
}

public sealed class MaterialPropertyBlock
{
    internal Dictionary<int, object> props = new();
    public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
    public void SetColor(int nameID, Color value) => props[nameID] = (Vector4)value;
    public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
    public Color GetColor(int nameID) => Material.Get(props, nameID, default(Vector4));
    public void Clear() => props.Clear();
}

public class Renderer : Component
{
    MaterialPropertyBlock block = new();
    public bool enabled { get; set; } = true;
    // No camera culling: visible while enabled on an active object.
    public bool isVisible => enabled && gameObject.activeInHierarchy;
    public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
    public Material sharedMaterial { get; set; }
    // A copy of the shared material made on first use, then kept (as in Unity).
    public Material material
    {
        get
        {
            if (sharedMaterial is not null && sharedMaterial.owner != this)
                sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)", owner = this };
            return sharedMaterial;
        }
    }
    public void SetPropertyBlock(MaterialPropertyBlock properties) => block.props = new Dictionary<int, object>(properties.props);
    public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.props = new Dictionary<int, object>(block.props);
}

public class MeshRenderer : Renderer { }

public sealed class LineRenderer : Renderer
{
    Vector3[] positions = new Vector3[0];
    public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
    public void SetPositions(Vector3[] positions) => Array.Copy(positions, this.positions, Math.Min(positions.Length, this.positions.Length));
    public void SetPosition(int index, Vector3 position) => positions[index] = position;
    public Vector3 GetPosition(int index) => positions[index];
}

public sealed class Mesh : Object
{
    public Vector3[] vertices { get; set; } = new Vector3[0];
}

public sealed class MeshFilter : Component
{
    public Mesh sharedMesh { get; set; }
}

public sealed class Light : Behaviour
{
    public float intensity { get; set; } = 1f;
    public Color color { get; set; } = Color.white;
}

public static class RenderSettings
{
    internal static readonly Color DefaultAmbient = new Color(0.212f, 0.227f, 0.259f, 1f), DefaultFog = Color.grey;
    public static Color ambientLight { get; set; } = DefaultAmbient;
    public static Color fogColor { get; set; } = DefaultFog;
}

[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

public sealed class Camera : Behaviour
{
    // The first enabled camera on an active object tagged "MainCamera".
    public static Camera main
    {
        get
        {
            foreach (var g in World.objects)
                if (!g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
            return null;
        }
    }
    public float aspect { get; set; } = 16f / 9f;
    public float fieldOfView { get; set; } = 60f;
    public DepthTextureMode depthTextureMode { get; set; }

    // A perspective ray from the camera's position through the screen point (vertical fieldOfView, aspect).
    public Ray ScreenPointToRay(Vector3 pos)
    {
        float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
        var d = new Vector3((pos.x / Screen.width * 2 - 1) * tan * aspect, (pos.y / Screen.height * 2 - 1) * tan, 1);
        return new Ray(transform.position, transform.rotation * d);
    }
}

public static class GL
{
    /// <summary>
    /// Empty body: nothing is cleared here, unlike Unity, which clears the active render target.
    /// </summary>
    public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
}

public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

public sealed class GUIStyleState
{
    public Color textColor { get; set; }
}

public sealed class GUIStyle
{
    public TextAnchor alignment { get; set; }
    public int fontSize { get; set; }
    public GUIStyleState normal { get; set; } = new();
}

// Draws nothing: the last label's text is kept in Host.GuiText.
public static class GUI
{
    public static void Label(Rect position, string text) => Host.GuiText = text;
    public static void Label(Rect position, string text, GUIStyle style) => Host.GuiText = text;
}

public sealed class Canvas : Behaviour
{
    /// <summary>
    /// Always the whole fixed Screen size here; in Unity the canvas's rect depends on its render
    /// mode and camera.
    /// </summary>
    public Rect pixelRect => new(0, 0, Screen.width, Screen.height);
    public float scaleFactor { get; set; } = 1f;
}

public sealed class CanvasGroup : Behaviour
{
    public float alpha { get; set; } = 1f;
    public bool interactable { get; set; } = true;
    public bool blocksRaycasts { get; set; } = true;
}
