/*
 * Checks the splash screen's timed switch to the main menu, and the menu's music volume, slider
 * and click sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World
{
    [Fact]
    public void Splash_loads_the_main_menu_on_frame_20()
    {
        SceneManager.LoadScene("splash");
        // After 19 frames the scene is still the splash; the twentieth frame switches to
        // main_menu.
        Frames(19);
        Assert.Equal("splash", SceneManager.GetActiveScene().name);
        Frames(1);
        Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Menu_music_plays_at_the_saved_volume_and_follows_the_slider()
    {
        PlayerPrefs.SetFloat("MusicVolume", 0.5f);
        SceneManager.LoadScene("main_menu");
        Frames(1);
        AudioManagerMenu menu = Find<AudioManagerMenu>("AudioManagerMenu");
        AudioSource music = menu.sounds[menu.music].source;
        Assert.True(music.isPlaying);
        // The music plays at 0.8 of the saved volume: 0.5 gives 0.4, and the slider's 0.25 below
        // gives 0.2.
        Assert.Equal(0.4f, music.volume, 3);

        // Setting the slider's value calls its listeners at once, so no frame is needed.
        GameObject.Find("Slider_MusicVolume").GetComponent<Slider>().value = 0.25f;
        Assert.Equal(0.2f, music.volume, 3);

        menu.Play_UI_Sound(menu.click);
        Assert.Contains(menu.sounds[menu.click].clip, menu.GetComponents<AudioSource>()[0].oneShots);
    }
}
