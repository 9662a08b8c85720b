using UnityEngine;

/// <summary>
/// One entry of the sound list (Resources/Sounds.json); source and clip are filled at run time.
/// </summary>
[System.Serializable]
public class Sound
{
    public string name;
    public string filename;
    public string Set_To_Gameobject;
    public float volume;
    public float pitch;
    public float spatial_blend;
    public float maxDistance;
    public bool loop;
    public bool play_on_awake;
    public AudioSource source;
    public AudioClip clip;
}
