/*
 * Checks lighting by time of day: the night setting's sun, ambient, fog and lamp emission, thunder
 * with sediments, the two depth-quality paths for the _CUSTOM_DEPTH keyword, and a saved cycle
 * that advances and wraps. Materials come from the controls' list of time-of-day materials,
 * indexed 0 to 3.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TimeOfDayTests : World
{
    static Light Sun => Find<Light>("Directional Light");
    static Material Mat(int i) => controls.CTRL.MaterialChangedByTimeofDay[i].material;
    /// <summary>
    /// True if any one-shot on any source has a clip name starting with thunder.
    /// </summary>
    static bool Thunder => Object.FindObjectsOfType<AudioSource>().SelectMany(a => a.oneShots).Any(c => c.name.StartsWith("thunder"));

    [Fact]
    public void Night_mode_2_gives_the_night_light_ambient_fog_and_lit_lamps_and_sediments_thunder()
    {
        PlayerPrefs.SetInt("Missions_Time_Of_Day", 2);
        PlayerPrefs.SetInt("Missions_Sediment", 1);
        Level("mission_1");
        Assert.Equal(1.1f, Sun.intensity, 4);
        Assert.Equal(new Color(0x08 / 255f, 0x8B / 255f, 0xB4 / 255f), Sun.color);
        Assert.Equal(new Color(0f, 0.5647059f, 0.93333334f), RenderSettings.ambientLight);
        Assert.Equal(new Color(0x27 / 255f, 0x27 / 255f, 0x27 / 255f), RenderSettings.fogColor);
        Assert.Equal(new Color(1f, 0.9f, 0.6f), Mat(0).GetColor("_Emission"));
        // A minute of game time is enough for a thunder one-shot at night with sediment 1.
        Seconds(60);
        Assert.True(Thunder);
    }

    [Fact]
    public void Depth_quality_1_uses_the_camera_depth_else_a_depth_camera_sets_the_keyword()
    {
        PlayerPrefs.SetInt("Missions_Time_Of_Day", 1);
        SceneManager.LoadScene("mission_1");
        // Without a depth-quality setting, the main camera carries a second, child camera, and
        // material 3 gets the _CUSTOM_DEPTH keyword while material 0 does not.
        Assert.Equal(2, Find<Camera>("Main Camera").GetComponentsInChildren<Camera>().Length);
        Assert.True(Mat(3).IsKeywordEnabled("_CUSTOM_DEPTH"));
        Assert.False(Mat(0).IsKeywordEnabled("_CUSTOM_DEPTH"));

        PlayerPrefs.SetInt("Z_Depth_Quality", 1);
        SceneManager.LoadScene("mission_1");
        // Quality 1 uses the main camera's own depth texture, drops the child camera and clears
        // the keyword.
        Assert.Equal(DepthTextureMode.Depth, Find<Camera>("Main Camera").depthTextureMode);
        Assert.Single(Find<Camera>("Main Camera").GetComponentsInChildren<Camera>());
        Assert.False(Mat(3).IsKeywordEnabled("_CUSTOM_DEPTH"));
    }

    [Fact]
    public void A_loaded_game_starts_the_cycle_from_its_save_which_moves_on_and_wraps_from_3_to_0()
    {
        // The save sets timeOfDay to 3, the same value as the link's time_of_day.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "tod.json"), "{\"timeOfDay\":3}");
        Freeplay_link link = Scenes.Freeplay("sequence_1", 1);
        link.time_of_day = 3;
        link.loadFromFile = "tod.json";
        SceneManager.LoadScene("level_1");
        // not started in Awake: the light is untouched
        Assert.Equal(1f, Sun.intensity);
        // At 175 s the sun is at 2.77, and lamp emission is at 0.6 of its full colour.
        Seconds(175);
        Assert.Equal(2.77f, Sun.intensity, 4);
        Assert.Equal(new Color(1f, 0.9f, 0.6f) * 0.6f, Mat(0).GetColor("_Emission"));
        Seconds(10);
        // By 185 s the cycle has wrapped to 0: the sun is at 2.1, opacity at 0.25, material 2 at a
        // quarter of its warm colour, and material 0's emission is off.
        Assert.Equal(0, controls.CTRL.timeOfDay);
        Assert.Equal(2.1f, Sun.intensity, 4);
        Assert.Equal(0.25f, Mat(1).GetFloat("_Opacity"));
        Assert.Equal(new Color(1f, 0.8f, 0.5f) * 0.25f, Mat(2).GetColor("_Emission"));
        Assert.Equal(new Color(0, 0, 0, 0), Mat(0).GetColor("_Emission"));
        Seconds(350);
        Assert.Equal(0, controls.CTRL.timeOfDay);
        Seconds(10);
        // Phase 0 began between 175 s and 185 s and ends between 535 s and 545 s, so it lasts 350
        // to 370 s.
        Assert.Equal(1, controls.CTRL.timeOfDay);
    }

    [Fact]
    public void No_thunder_in_winter()
    {
        Freeplay_link link = Scenes.Freeplay("sequence_1", 1);
        link.sediment = 1;
        link.season = 2;
        Level("level_1");
        Seconds(60);
        Assert.False(Thunder);
    }
}
