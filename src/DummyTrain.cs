using UnityEngine;

/// <summary>
/// An AI train: starts at its point of the path and tells the sound when it is near the player.
/// </summary>
public class DummyTrain : MonoBehaviour, IDataPersistence
{
    public string engine_sound;
    public string svistok_sound;
    public string tifon_sound;
    public int svistok;
    public int tifon;
    public bool near_main_status;

    public float engine_force_mult;
    public float speed;
    public float power_mult = 1f;
    public float crash_brake_force;

    public string sourceName;
    public int start_cur;
    public int train_id;
    public int seed;
    public bool is_electric;

    void Start()
    {
        transform.position = PathAnalizer.PA.points[start_cur];
    }

    void Update()
    {
        near_main_status = Vector3.Distance(transform.position, ObjectsGenerator.OG.maintrain.transform.position) < AudioManager.AM.max_dummy_sound_distance;
    }

    // The generator rebuilds saved trains itself (DummyTrainGenerator.LoadTrainsFromSave).
    public void LoadData(ref GameData data)
    {
    }

    public void SaveData(ref GameData data)
    {
        data.DummyTrains[gameObject.name] = new DummyTrainData { sourceName = sourceName, start_cur = start_cur, train_id = train_id, seed = seed };
    }
}
