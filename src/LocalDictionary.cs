using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The on-screen texts by key, read once from Resources/LocalDictionary.json.
/// </summary>
public static class LocalDictionary
{
    public static Dictionary<string, string> dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("LocalDictionary").text);
}
