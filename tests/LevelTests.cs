/*
 * Checks how levels and missions load: a freeplay level's objects placed into cells with their
 * parameters and signals, mission target lines parsed into fields, freeplay headers, free-hunt
 * inserts, and difficulty and season settings. Also checks the paused-then-resumed time and the
 * single-instance managers. Scenes are set up through the freeplay link before LoadScene, which
 * takes effect at once from the host, so many checks need no frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : World
{
    [Fact]
    public void A_level_loads_into_cells_with_its_signals_then_time_resumes()
    {
        Scenes.Freeplay("sequence_1", 2);
        SceneManager.LoadScene("level_1");
        // Right after the load, time is still stopped; it resumes only once the level has finished
        // loading, as checked further down.
        Assert.Equal(0f, Time.timeScale);
        controls ctrl = Loaded();

        Transform objects = GameObject.Find("objects").transform;
        // x is negated: the file's -150 stands at 150, in cell 1x0
        Assert.Equal(new Vector3(150, 0, 20), objects.Find("1x0/house").position);
        // "*" repeats the lamp's name
        Assert.NotNull(objects.Find("1x0/Fonar_1"));
        // Parameters from the level line reach the placed object's components: a texture name and
        // a nearest point of 7.
        Assert.Equal("braker", objects.Find("1x0/braker").GetComponent<TexturePerObject>().texture_name);
        Assert.Equal(7, objects.Find("1x0/braker").GetComponent<braker>().nearpoint);
        // A name with unusual characters is kept verbatim as the child's name.
        Assert.NotNull(objects.Find("1x0/water_!1x0:"));
        // Each signal is listed as block, path, point and increment, then sorted by block so scene
        // order does not matter.
        int[][] signals = objects.GetComponentsInChildren<semaphore>().Select(s => new[] { s.block, s.path, s.point, s.increment }).OrderBy(a => a[0]).ToArray();
        Assert.Equal(new[] { new[] { 1, 0, 5, 1 }, new[] { 3, 0, 25, 1 } }, signals);
        // the post at 530 has no cell to stand in; water's line ends the file with no newline
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "semaphore_stolb" && t.parent == null);

        // Once loading is done, time runs at 1, keyboard input is on, the ad banner is hidden and
        // the progress panel has been destroyed.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(ctrl.keyboard_input_enabled);
        Assert.True(Advertisment.AD.bannerHidden);
        Assert.Null(GameObject.Find("Panel_Progress"));

        // a second one of each destroys itself
        new GameObject("controls_2").AddComponent<controls>();
        ObjectsGenerator og = ObjectsGenerator.OG;
        new GameObject("objects_2").AddComponent<ObjectsGenerator>();
        Frames(1);
        // The static instances still point at the first objects, and those are still alive; a
        // destroyed Unity object tests false.
        Assert.True(controls.CTRL == ctrl && ctrl && ObjectsGenerator.OG == og && og);
    }

    [Fact]
    public void Mission_targets_are_parsed_into_their_fields()
    {
        SceneManager.LoadScene("mission_1");
        Targets[] t = controls.CTRL.targets;
        Assert.Equal(6, t.Length);
        // The first target is type 0 at station 1 on path 3, with radius 0 and a close strength of
        // 100.
        Assert.Equal((0, 1, 3, 0f, 100f), (t[0].type, t[0].station, t[0].path, t[0].radius, t[0].strenght_close));
        Assert.Equal(2, t[1].wagons_tc_full.Length);
        Assert.False(t[1].joint);
        // 101 is a type-1 target with a joint
        Assert.Equal((1, true), (t[2].type, t[2].joint));
        // six fields: radius and strength, the open values stay -100
        Assert.Equal((15.5f, 80f, -100f, -100f), (t[3].radius, t[3].strenght_close, t[3].strenght_open, t[3].strenght_open_end));
        // A longer line adds the open strength, its end value and the minimum distance difference.
        Assert.Equal((40f, 25f, 2.5f), (t[4].strenght_open, t[4].strenght_open_end, t[4].min_dist_diff));
        Assert.Equal((10f, 90f, 30f, 20f, 1.5f), (t[5].radius, t[5].strenght_close, t[5].strenght_open, t[5].strenght_open_end, t[5].min_dist_diff));

        // the banner and both dialogs' close buttons, clicked as a player would
        Transform canvas = GameObject.Find("Canvas").transform;
        canvas.Find("Panel_Dialog_v2").gameObject.SetActive(true);
        // Opening the second dialog leaves the banner shown until the banner itself is clicked.
        Assert.False(Advertisment.AD.bannerHidden);
        // onClick.Invoke runs each button's added listeners directly, with no pointer events.
        foreach (string b in new[] { "Banner", "Panel_Dialog/Button_Close", "Panel_Dialog_v2/Button_Close_v2" }) canvas.Find(b).GetComponent<Button>().onClick.Invoke();
        Assert.True(Advertisment.AD.bannerHidden);
        Assert.All(new[] { "Banner", "Panel_Dialog", "Panel_Dialog_v2" }, p => Assert.False(canvas.Find(p).gameObject.activeSelf));
    }

    [Fact]
    public void Freeplay_header_gives_the_start_points_and_increment()
    {
        Scenes.Freeplay("sequence_1", 1);
        SceneManager.LoadScene("level_1");
        ObjectsGenerator og = Find<ObjectsGenerator>("objects");
        // The header's two start points and its increment land both on the generator and in the
        // main train's own fields.
        Assert.Equal(new[] { 2, 30 }, og.Main_train_start_points);
        Assert.Equal((2, 1), (og.Main_train_start_point, og.Main_train_start_increment));
        Assert.Equal((2, 30, 1), (og.maintrain.start_cur, og.maintrain.start_points[1], og.maintrain.start_increment));
        Frames(1);
        // One frame later the train stands exactly on start point 2.
        Assert.Equal(PathAnalizer.PA.points[2], GameObject.Find("train").transform.position);
        Assert.Equal(2, controls.CTRL.targets.Length);
    }

    [Fact]
    public void Free_hunt_inserts_its_lines()
    {
        Scenes.Freeplay("free_hunt", 1);
        SceneManager.LoadScene("level_1");
        // Order matters: the inserted lines must appear at exactly these places in the target
        // list.
        Assert.Equal(new[] { 0, -100, -100, 2, 11, 8 }, controls.CTRL.targets.Select(t => t.type));
    }

    [Fact]
    public void Difficulty_sets_the_blockers_chance()
    {
        Scenes.Freeplay("sequence_1", 0);
        SceneManager.LoadScene("level_1");
        // Difficulty 0 gives every blocker under tupiki a chance of 0.2.
        Assert.All(GameObject.Find("tupiki").GetComponentsInChildren<Blocker>(), b => Assert.Equal(0.2f, b.propability));
    }

    [Fact]
    public void Winter_gives_the_bluer_ambient()
    {
        Scenes.Freeplay("sequence_1", 1).season = 2;
        SceneManager.LoadScene("level_1");
        // Season 2 selects the _winter material suffix and sets the ambient light to this bluer
        // colour.
        Assert.Equal("_winter", Find<ObjectsGenerator>("objects").Material_sufix);
        Assert.Equal(new Color(0xB2 / 255f, 0xCE / 255f, 1f), RenderSettings.ambientLight);
    }
}
