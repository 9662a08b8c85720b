// Stand-in of the Unity engine for running the game's scripts without Unity:
// the Transform hierarchy (local position, rotation and scale composed up a real parent chain).
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
    internal Transform parentT;
    internal readonly List<Transform> children = new();

    internal Transform() { }

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 position
    {
        get => parentT is null ? localPosition : parentT.TransformPoint(localPosition);
        set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => parentT is null ? localRotation : parentT.rotation * localRotation;
        set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
    }
    public Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
    public Vector3 forward
    {
        get => rotation * Vector3.forward;
        set => rotation = Quaternion.LookRotation(value);
    }

    public Vector3 TransformPoint(Vector3 position)
    {
        position = localPosition + localRotation * Vector3.Scale(localScale, position);
        return parentT is null ? position : parentT.TransformPoint(position);
    }
    public Vector3 InverseTransformPoint(Vector3 position)
    {
        if (parentT is not null) position = parentT.InverseTransformPoint(position);
        var p = Quaternion.Inverse(localRotation) * (position - localPosition);
        return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
    }

    public void LookAt(Vector3 worldPosition)
    {
        var d = worldPosition - position;
        if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
    }

    public Transform parent { get => parentT; set => SetParent(value); }
    public void SetParent(Transform parent) => SetParent(parent, true);
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        Vector3 pos = position, scale = lossyScale;
        Quaternion rot = rotation;
        bool was = gameObject.activeInHierarchy;
        if (parentT is not null)
        {
            if (parent is null) gameObject.scene = World.Root(gameObject).scene; // a new root stays in its scene
            parentT.children.Remove(this);
        }
        parentT = parent;
        parent?.children.Add(this);
        if (worldPositionStays)
        {
            position = pos;
            rotation = rot;
            var ps = parent is null ? Vector3.one : parent.lossyScale;
            localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }
        World.ActiveChanged(gameObject, was);
    }

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    // Direct children only (inactive ones too); "a/b" walks down a path.
    public Transform Find(string n)
    {
        var t = this;
        foreach (var part in n.Split('/'))
            if ((t = t.children.Find(c => c.gameObject.name == part)) is null) return null;
        return t;
    }
}

// anchoredPosition is the local position's x and y (anchors and pivot at the centre).
public sealed class RectTransform : Transform
{
    public Vector2 anchoredPosition
    {
        get => localPosition;
        set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }
    public Vector2 sizeDelta { get; set; }
}
