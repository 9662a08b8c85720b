// Stand-in of the Unity engine for running the game's scripts without Unity: box colliders,
// raycasts against them, and touch input set by the host.
using System;

namespace UnityEngine;

public class Collider : Component
{
    public bool enabled { get; set; } = true;
    public bool isTrigger { get; set; }
}

public sealed class BoxCollider : Collider
{
    public Vector3 center { get; set; }
    public Vector3 size { get; set; } = Vector3.one;

    // World axis-aligned bounds from position, center and size scaled by lossyScale; rotation is ignored.
    internal (Vector3 min, Vector3 max) Box()
    {
        var s = transform.lossyScale;
        var c = transform.position + Vector3.Scale(center, s);
        var e = Vector3.Scale(size, s) * 0.5f;
        var h = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
        return (c - h, c + h);
    }
}

public struct Ray
{
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    public Vector3 origin { get; set; }
    public Vector3 direction { get; set; }
    public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public struct RaycastHit
{
    public Collider collider { get; internal set; }
    public Transform transform => collider ? collider.transform : null;
    public Vector3 point { get; internal set; }
    public float distance { get; internal set; }
}

public static class Physics
{
    // The nearest enabled box collider on an active object hit by the ray (slab test on its
    // bounds); as in Unity, a ray starting inside a box does not hit it.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
    {
        hitInfo = default;
        Vector3 o = ray.origin, d = ray.direction;
        foreach (var b in World.Boxes())
        {
            var (min, max) = b.Box();
            // per axis, the ray's distances to the box's two planes (x/0 is infinite, so parallel axes drop out)
            Vector3 t0 = new((min.x - o.x) / d.x, (min.y - o.y) / d.y, (min.z - o.z) / d.z);
            Vector3 t1 = new((max.x - o.x) / d.x, (max.y - o.y) / d.y, (max.z - o.z) / d.z);
            float enter = Math.Max(Math.Max(Math.Min(t0.x, t1.x), Math.Min(t0.y, t1.y)), Math.Min(t0.z, t1.z));
            float exit = Math.Min(Math.Min(Math.Max(t0.x, t1.x), Math.Max(t0.y, t1.y)), Math.Max(t0.z, t1.z));
            if (enter <= exit && enter >= 0 && enter <= maxDistance && (hitInfo.collider is null || enter < hitInfo.distance))
                hitInfo = new RaycastHit { collider = b, point = ray.GetPoint(enter), distance = enter };
        }
        return hitInfo.collider is not null;
    }
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch
{
    public Vector2 position { get; set; }
    public TouchPhase phase { get; set; }
}

public static class Input
{
    public static int touchCount => Host.Touches.Count;
    public static Touch GetTouch(int index) => Host.Touches[index];
}
