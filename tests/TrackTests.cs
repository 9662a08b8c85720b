/*
 * Checks track logic around PathAnalizer: signal colours from block occupation and reservations,
 * blockers kept or dropped, the realistic signal's moving light, the switch indicator's branch
 * colours and sizes, the no-electricity warning, switch stepping by the lead wagon, and point
 * wrapping on the loop. Tests write PathAnalizer's arrays directly, then let frames or timed waits
 * pass before reading state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TrackTests : World
{
    static PathAnalizer PA => PathAnalizer.PA;

    static semaphore Signal(int block)
    {
        // The first signal under objects whose block matches; First throws if there is none.
        return GameObject.Find("objects").GetComponentsInChildren<semaphore>().First(s => s.block == block);
    }

    // Signals poll every 0.3 s.
    static string After(semaphore s)
    {
        // 0.4 s is longer than one poll, so at least one poll has run; the lit state is then read
        // through Scenes.Lit.
        Seconds(0.4f);
        return Scenes.Lit(s, s.light.transform);
    }

    [Fact]
    public void A_signal_turns_red_when_its_block_is_taken_and_green_when_freed()
    {
        Level("mission_1");
        semaphore s = Signal(3);
        Assert.Equal("green_on", After(s));
        // Writing train id 5 takes block 3, and -1 frees it.
        PA.blocks[3] = 5;
        Assert.Equal("red_on", After(s));
        PA.blocks[3] = -1;
        Assert.Equal("green_on", After(s));
    }

    [Fact]
    public void A_kept_blocker_holds_its_path_and_a_dropped_one_goes()
    {
        SceneManager.LoadScene("mission_1");
        Blocker[] bl = GameObject.Find("tupiki").GetComponentsInChildren<Blocker>();
        // Set before the first frame, so a chance of 0 drops blocker 1 when it starts.
        bl[1].propability = 0f;
        Frames(1);
        // The kept blocker stays active and its path holds blocker_id; the dropped one is inactive
        // and its path stays -1.
        Assert.Equal((true, PA.blocker_id, false, -1), (bl[0].gameObject.activeSelf, PA.paths[bl[0].path], bl[1].gameObject.activeSelf, PA.paths[bl[1].path]));
    }

    [Fact]
    public void A_reserved_route_is_green_only_for_the_train_behind_and_yellow_when_the_next_block_is_taken()
    {
        Level("mission_1");
        semaphore s = Signal(1);
        PA.blocks_reserve[1] = 7;
        // Block 1 is reserved for train 7, so train 5 in it gives red while train 7 gives green; a
        // taken block 2 then turns the signal yellow.
        PA.blocks[1] = 5;
        Assert.Equal("red_on", After(s));
        PA.blocks[1] = 7;
        Assert.Equal("green_on", After(s));
        PA.blocks[2] = 5;
        Assert.Equal("yellow_on", After(s));
    }

    [Fact]
    public void A_realistic_signal_moves_its_light_to_the_colour()
    {
        PlayerPrefs.SetInt("Realistic_Mode", 1);
        Level("mission_1");
        semaphore s = Signal(1);
        // In realistic mode the signal sits under the semaphore_lights_r object.
        Assert.Equal("semaphore_lights_r", s.transform.parent.name);
        After(s);
        // A single light is moved to the height set for each colour.
        Assert.Equal(s.greenYPos, s.light.transform.localPosition.y);
        PA.blocks[2] = 5;
        After(s);
        Assert.Equal(s.yellowYPos, s.light.transform.localPosition.y);
        PA.blocks[1] = 5;
        After(s);
        Assert.Equal(s.redYPos, s.light.transform.localPosition.y);
    }

    [Fact]
    public void The_indicator_colours_each_branch_and_enlarges_the_selected_one()
    {
        Level("mission_1");
        switch_detect sd = Find<switch_detect>("switch_indicator");
        Transform fwd = sd.transform.GetChild(0).GetChild(0), turn = sd.transform.GetChild(0).GetChild(1);
        int[] info = PA.switch_info, paths = PA.paths;
        (string, string) Shows() { Frames(1); return (Scenes.Lit(sd, fwd), Scenes.Lit(sd, turn)); }

        // All paths are cleared to -1 before each check sets the ones it needs.
        System.Array.Fill(paths, -1);
        paths[1] = paths[4] = 5;
        // With switch_info[0] at 0, the forward branch is selected and drawn longer in z, and the
        // other branch gets a _dark state.
        Assert.Equal(("red_on", "yellow_on_dark"), Shows());
        Assert.True(fwd.localScale.z > turn.localScale.z);
        info[0] = 1;
        paths[1] = PA.blocker_id;
        paths[4] = -1;
        // Setting switch_info[0] to 1 selects the turn branch; the forward branch's blocker shows
        // as red_blocked even though that branch is not selected.
        Assert.Equal(("red_blocked", "green_on"), Shows());
        Assert.True(turn.localScale.z > fwd.localScale.z);
        // the turn branch shows a blocker only on its extra path
        paths[1] = -1;
        PA.paths_reserve[3] = 5;
        info[5] = 4;
        paths[4] = PA.blocker_id;
        // Another train's reservation of path 3 shows yellow, dark, on the forward branch.
        Assert.Equal(("yellow_on_dark", "red_blocked"), Shows());
        info[0] = 0;
        // the main train's own reservation does not count
        PA.paths_reserve[3] = ObjectsGenerator.OG.maintrain.train_id;
        paths[4] = -1;
        paths[2] = 5;
        // With the main train's own reservation ignored and path 2 taken, forward is green and the
        // turn branch red and dark.
        Assert.Equal(("green_on", "red_on_dark"), Shows());
    }

    [Fact]
    public void An_electric_train_is_warned_of_the_unpowered_branch_it_is_set_for()
    {
        Level("mission_1");
        int[] info = PA.switch_info;
        // Whether the warning object exists is read after one frame.
        bool Warned() { Frames(1); return GameObject.Find("no_electricity") != null; }
        info[6] = 4;
        Assert.True(Warned());
        info[0] = 1;
        Assert.False(Warned());
        info[6] = 3;
        Assert.True(Warned());
        ObjectsGenerator.OG.maintrain.is_electric = false;
        // A non-electric train gets no warning, even in the case where an electric one was warned.
        Assert.False(Warned());
    }

    [Fact]
    public void Only_the_lead_wagon_passing_shifts_to_the_next_switch()
    {
        Level("mission_1");
        GameObject[] wagon = ObjectsGenerator.OG.maintrain.wagon;
        int[] info = Find<switch_detect>("switch_indicator").switch_info;
        wagon[1].transform.position = PA.points[8];
        Frames(1);
        // The second wagon on point 8 leaves the switch info as it was.
        Assert.Equal(new[] { 0, 1, 3, 2, 4, -1, 0 }, info);
        wagon[0].transform.position = PA.points[8];
        Frames(1);
        // The lead wagon on point 8 moves switch_info[0] to 1 and switch_info[6] to 4.
        Assert.Equal(new[] { 1, 1, 3, 2, 4, -1, 4 }, info);
    }

    [Fact]
    public void Points_wrap_round_the_loop()
    {
        Level("mission_1");
        // On path 3 the point after 38 is 1, and the point before 1 is 38.
        Assert.Equal(1, PA.get_next_point(38, 3));
        Assert.Equal(38, PA.get_prev_point(1, 3));
    }
}
