using System.Collections.Generic;

/// <summary>
/// What a saved game holds.
/// </summary>
[System.Serializable]
public class GameData
{
    public Dictionary<string, DummyTrainData> DummyTrains = new Dictionary<string, DummyTrainData>();
    public int currentTarget;
    public int timeOfDay;
    public float version;
}
