using UnityEngine;

/// <summary>
/// Reads a top-level JSON array written as {"Items":[...]}, which JsonUtility cannot read bare.
/// </summary>
public static class JsonHelper
{
    public static T[] FromJson<T>(string json)
    {
        return JsonUtility.FromJson<Wrapper<T>>(json).Items;
    }

    [System.Serializable]
    class Wrapper<T>
    {
        public T[] Items;
    }
}
