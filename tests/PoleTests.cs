using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PoleTests : World
{
    static ElectricShock[] Poles()
    {
        return Object.FindObjectsOfType<ElectricShock>(true).OrderBy(p => p.name).ToArray();
    }

    // Moves the main train away, then onto the pole, and runs the frame of the trigger.
    static void Touch(ElectricShock pole)
    {
        GameObject.Find("train").transform.position = new Vector3(0, 1000, 0);
        Frames(1);
        GameObject.Find("train").transform.position = pole.transform.position;
        Frames(1);
    }

    static bool Played(int sound)
    {
        AudioClip clip = AudioManager.AM.sounds[sound].clip;
        return Object.FindObjectsOfType<AudioSource>().Any(s => s.name.StartsWith("Positional_sound_") && s.oneShots.Contains(clip));
    }

    // Every pole grey (a draw of 0 to 99 is neither below 0 nor above 100), so poles that
    // happen to share a point add nothing when the train touches the one under test.
    static controls GreyLevel()
    {
        ElectricShock prefab = Resources.Load<GameObject>("prefab/electric_pole").GetComponent<ElectricShock>();
        (prefab.red_prob, prefab.blue_prob) = (0, 100);
        controls ctrl = Level("mission_1");
        Seconds(1);
        return ctrl;
    }

    static ElectricShock Charge(ElectricShock pole, float red_prob, float blue_prob)
    {
        (pole.red_prob, pole.blue_prob) = (red_prob, blue_prob);
        pole.gettype();
        return pole;
    }

    [Fact]
    public void A_blue_pole_touched_by_the_main_train_raises_the_score_with_the_bonus_sound()
    {
        controls ctrl = GreyLevel();
        float score = ctrl.score;
        Touch(Charge(Poles()[0], 0, -1));
        Assert.Equal(score + ctrl.score_positive_shock, ctrl.score);
        Assert.True(Played(AudioManager.AM.bonus_speed_up));
    }

    [Fact]
    public void A_red_pole_lowers_the_score_and_a_grey_one_does_nothing()
    {
        controls ctrl = GreyLevel();
        ElectricShock[] poles = Poles();
        float score = ctrl.score;
        Touch(poles[1]);
        Assert.Equal(score, ctrl.score);
        Touch(Charge(poles[0], 100, 100));
        Assert.Equal(score + ctrl.score_negative_shock, ctrl.score);
        Assert.True(Played(AudioManager.AM.bonus_speed_down));
    }

    [Fact]
    public void Poles_on_unpowered_points_are_hidden()
    {
        SceneManager.LoadScene("mission_1");
        // pole 0 stands on points 0 to 9, pole 3 on 24 to 33
        float[] power = PathAnalizer.PA.electricity;
        for (int i = 12; i < power.Length; i++) power[i] = 0;
        Frames(2);
        ElectricShock[] poles = Poles();
        Assert.True(poles[0].gameObject.activeSelf);
        Assert.False(poles[3].gameObject.activeSelf);

        // a restart's offset of up to 29 stays within the 40 switch points
        for (int i = 0; i < 20; i++) Find<ElectricShockGenerator>("ElectricShockGenerator").restart();
        Assert.False(poles[3].gameObject.activeSelf);
    }

    [Fact]
    public void Realistic_mode_places_no_poles()
    {
        PlayerPrefs.SetInt("Realistic_Mode", 1);
        SceneManager.LoadScene("mission_1");
        Frames(2);
        Assert.Empty(Poles());
    }

    [Fact]
    public void Chinese_poles_face_the_next_point_with_their_script_off()
    {
        SceneManager.LoadScene("mission_1");
        Advertisment.AD.Is_Chinese = true;
        Frames(2);
        // pole 0 stands on points 0 to 9, all powered
        ElectricShock pole = Poles()[0];
        Vector3[] points = PathAnalizer.PA.points;
        int point = System.Array.IndexOf(points, pole.transform.position);
        Assert.True((points[point + 1] - points[point]).normalized == pole.transform.forward);
        Assert.False(pole.enabled);
    }
}
