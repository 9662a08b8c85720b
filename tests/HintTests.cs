/*
 * Checks the message panel's hints: which localised message appears for the train's position and
 * state, the order and timing of queued messages, hints shown only on a fresh freeplay start, and
 * the button spotlight. Tests place the main train, run frames and sample the panel's text on each
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HintTests : World
{
    /// <summary>
    /// The localised text for a message key, so the tests compare against whatever the dictionary
    /// holds.
    /// </summary>
    static string M(string key) => LocalDictionary.dictionary["message_" + key];

    /// <summary>
    /// Reached through the canvas by transform path, which also finds the panel while it is
    /// inactive.
    /// </summary>
    static GameObject Panel() => GameObject.Find("Canvas").transform.Find("Panel_Messages").gameObject;

    static string Text() => Panel().GetComponentInChildren<Text>(true).text;

    static MainTrain TrainAt(int point)
    {
        GameObject train = GameObject.Find("train");
        train.transform.position = PathAnalizer.PA.points[point];
        MainTrain mt = train.GetComponent<MainTrain>();
        // Every wagon is moved onto the same point, so the whole train stands there.
        foreach (GameObject w in mt.wagon) w.transform.position = train.transform.position;
        return mt;
    }

    // The messages shown during s seconds, in order.
    static List<string> Shown(float s)
    {
        List<string> shown = new List<string>();
        // The frame count is s divided by the frame time, rounded up: 3 s at 1/30 s gives 90
        // frames.
        for (int i = 0; i < Mathf.CeilToInt(s / Dt); i++)
        {
            Frames(1);
            // A message is added only when the active panel's text differs from the last one
            // added, so a message held for many frames counts once.
            if (Panel().activeSelf && (shown.Count == 0 || shown[^1] != Text())) shown.Add(Text());
        }
        return shown;
    }

    [Fact]
    public void A_train_stopped_at_the_target_station_with_doors_closed_is_told_to_open_them()
    {
        Level("mission_1");
        // point 14 is on path 3, station 1: mission_1's first target
        TrainAt(14).doors_status = true;
        Assert.DoesNotContain(M("opendoor"), Shown(3));
        TrainAt(14).doors_status = false;
        Assert.Contains(M("opendoor"), Shown(15));
    }

    [Fact]
    public void Away_from_the_target_the_hint_names_its_station_or_siding()
    {
        SceneManager.LoadScene("mission_1");
        Frames(1);
        Assert.Equal(M("gototargetstation"), Text());
        // After the second load, the station type is changed before any frame runs, so the next
        // frame already sees a siding.
        SceneManager.LoadScene("mission_1");
        // station 1 made a siding (type 3)
        PathAnalizer.PA.station_types[1] = 3;
        Frames(1);
        Assert.Equal(M("gototargetsiding"), Text());
    }

    [Fact]
    public void A_type_1_target_with_all_wagons_at_the_station_asks_to_uncouple_them_all()
    {
        Level("mission_2");
        TrainAt(14);
        Assert.Contains(M("disconnectallwagons"), Shown(12));
    }

    [Fact]
    public void Messages_wait_their_turn_and_the_panel_hides_after_the_last()
    {
        Level("mission_1");
        // the horn hint comes at 2 s, the map hint at 5 s; the first one stays its 5 s
        Seconds(4);
        Assert.Equal(new[] { M("gototargetstation"), M("usehorn"), M("usemap") }, Shown(12));
        // Sixteen seconds in, the last message has run and the panel is hidden.
        Assert.False(Panel().activeSelf);
    }

    [Theory]
    [InlineData("free_hunt", "freehunt")]
    [InlineData("sequence_1", "gototargetwagons")]
    public void Free_hunt_and_sequence_hints_show_on_a_fresh_start_only(string task, string key)
    {
        Scenes.Freeplay(task, 1);
        Level("level_1");
        Assert.Contains(M(key), Shown(2));
        DataPersistenceManager.DPM.Save("hints.json");
        // The saved game is loaded into the same task, and its hint must not appear within the
        // first two seconds.
        Scenes.Freeplay(task, 1).loadFromFile = "hints.json";
        Level("level_1");
        Assert.DoesNotContain(M(key), Shown(2));
    }

    [Fact]
    public void Only_the_target_button_gets_the_spotlight()
    {
        controls ctrl = Level("mission_1");
        Image focus = Find<Image>("Image_BUTTON_FOCUS");
        Assert.True(focus.enabled);
        Seconds(3);
        Assert.False(focus.enabled);
        // Spotlighting a button that is not the target leaves the focus image off and that
        // button's highlight fully transparent.
        ctrl.StartCoroutine("Highlight_Button", "open_door");
        Frames(1);
        Assert.False(focus.enabled);
        Assert.Equal(0f, Find<Image>("Image_OPEN_DOOR_HL").color.a);
    }
}
