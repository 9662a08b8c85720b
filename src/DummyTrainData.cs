/// <summary>
/// A saved AI train, kept in GameData under its object's name.
/// </summary>
[System.Serializable]
public class DummyTrainData
{
    public string sourceName;
    public int start_cur;
    public int train_id;
    public int seed;
}
