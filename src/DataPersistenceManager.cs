/*
 * Reads a saved game once and hands it to each IDataPersistence script, or gathers a new save from
 * them and writes it as JSON under Application.persistentDataPath. Awake sets the static DPM.
 * GetData takes the file name from the Freeplay_link object and caches what it parsed, and Load
 * passes that cached object to each participant by reference.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reads and writes saved games under Application.persistentDataPath and hands them to every
/// IDataPersistence in the scene.
/// </summary>
public class DataPersistenceManager : MonoBehaviour
{
    public static DataPersistenceManager DPM;
    GameData gameData;

    void Awake()
    {
        DPM = this;
    }

    // The save named by Freeplay_link.loadFromFile, read once.
    public GameData GetData()
    {
        if (gameData == null)
        {
            string fileName = GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().loadFromFile;
            gameData = JsonConvert.DeserializeObject<GameData>(File.ReadAllText(Path.Combine(Application.persistentDataPath, fileName)));
        }
        return gameData;
    }

    public void Load()
    {
        GameData data = GetData();
        // FindObjectsOfType skips inactive objects, so their scripts neither load nor save.
        foreach (IDataPersistence d in FindObjectsOfType<MonoBehaviour>().OfType<IDataPersistence>())
        {
            d.LoadData(ref data);
        }
    }

    public void Save(string fileName)
    {
        // Save starts from a fresh GameData, so only what the participants write reaches the file.
        GameData data = new GameData();
        foreach (IDataPersistence d in FindObjectsOfType<MonoBehaviour>().OfType<IDataPersistence>())
        {
            d.SaveData(ref data);
        }
        File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName), JsonConvert.SerializeObject(data));
    }
}
