using UnityEngine;

/// <summary>
/// State of a player train (locomotive and wagons) that the game's scripts read.
/// </summary>
public class MainTrain : MonoBehaviour
{
    public string engine_sound;
    public string svistok_sound;
    public string tifon_sound;
    public int engine;
    public int svistok;
    public int tifon;

    public float engine_force_mult;
    public float power_mult = 1f;
    public float enginePitchMin = 0.5f;
    public float enginePitchMax = 1.5f;
    public float max_speed_invert = 0.01f;
    public float speed;
    public float brake_force_mult;
    public float crash_brake_force;

    public int texture_version;
    public bool base_train;
    public int start_cur;
    public int[] start_points;
    public int start_increment;
    public int train_id;
    public bool is_electric;

    public GameObject[] wagon;
    public bool doors_status;
    public int Real_wagon_count;

    void Start()
    {
        transform.position = PathAnalizer.PA.points[start_cur];
    }

    /// <summary>
    /// Contact with a charged pole: type 1 adds the positive shock score, -1 the negative one,
    /// each with its bonus sound at the train.
    /// </summary>
    public void start_train_shock(int type)
    {
        AudioManager am = AudioManager.AM;
        if (type == 1)
        {
            controls.CTRL.score += controls.CTRL.score_positive_shock;
            am.Play_Positional_Sound(am.bonus_speed_up, transform.position, am.max_main_sound_distance, 1f);
        }
        else if (type == -1)
        {
            controls.CTRL.score += controls.CTRL.score_negative_shock;
            am.Play_Positional_Sound(am.bonus_speed_down, transform.position, am.max_main_sound_distance, 1f);
        }
    }
}
