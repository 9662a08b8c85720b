/*
 * Reads the saved music volume on Awake, defaulting to 1.
 */
using UnityEngine;

public class MenuPlayerPrefs : MonoBehaviour
{
    public float musicvolume_value;

    void Awake()
    {
        musicvolume_value = PlayerPrefs.GetFloat("MusicVolume", 1f);
    }
}
