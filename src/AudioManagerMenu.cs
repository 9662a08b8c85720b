/*
 * Sets up menu audio by clearing the listener pause, linking the music slider and giving only
 * menu_music its own source, which it then plays. Other sounds, such as menu_click, play through
 * one shared 2D source.
 */
using UnityEngine;
using UnityEngine.UI; //sliders
using UnityEngine.SceneManagement;

public class AudioManagerMenu : MonoBehaviour
{
    public Sound[] sounds;
    public int music;
    public int click;
    AudioSource UI_Sound;
    public void Play_UI_Sound(int num)
    {
        UI_Sound.PlayOneShot(sounds[num].clip);
    }

    public void Play(int num)
    {
        sounds[num].source.Play();
    }
    /// <summary>
    /// Scales from the JSON base volume rather than the current volume, so repeated slider moves do
    /// not compound (base 0.8 and slider 0.5 give 0.4).
    /// </summary>
    void onMusicVolumeChanged(float value)
    {
       sounds[music].source.volume = sounds[music].volume * value;
    }
    public void setFXVolume(float value)
    {
        UI_Sound.volume = value;
    }
    void Start()
    {
        // Clears the pause that AudioManager sets in its Start.
        AudioListener.pause = false;
        GameObject.Find("Canvas").transform.Find("Panel_Settings_Menu").transform.Find("Slider_MusicVolume").GetComponent<Slider>().onValueChanged.AddListener(onMusicVolumeChanged);


        UI_Sound = gameObject.AddComponent<AudioSource>();
        UI_Sound.spatialBlend = 0;
        UI_Sound.loop = false;
        UI_Sound.playOnAwake = false;

        for (int i = 0; i < sounds.Length; i++)
        {
            Sound s = sounds[i];
            // Only menu_music gets a source; menu_click just records its index and skips setup,
            // and other names get no source, so the parameter copy skips them.
            switch (s.name)
            {
                case "menu_music":
                    s.source = gameObject.AddComponent<AudioSource>();
                    s.source.volume = s.volume*GameObject.Find("Canvas").GetComponent<MenuPlayerPrefs>().musicvolume_value;
                    music = i;
                    break;
                case "menu_click":
                    click = i;
                    continue;
                default:
                    
                    break;
            }

            //SET SOUND PARAMETERS FROM JSON
            if (s.source)
            {
                s.source.clip = s.clip;
                if (s.name != "menu_music") s.source.volume = s.volume;
                s.source.pitch = s.pitch;
                s.source.loop = s.loop;
                s.source.playOnAwake = s.play_on_awake;
                s.source.spatialBlend = s.spatial_blend;
                s.source.maxDistance = s.maxDistance;
                s.source.rolloffMode = AudioRolloffMode.Linear;
            }
        }
        Play(music);
    }
}
