// Starts the game's scenes on the engine stand-in and logs what a player gets.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Every Host.Step call gets this fixed 1/30 s, so frames convert to seconds at 30 a second:
    /// 600 frames are 20 s and 90 frames are 3 s.
    /// </summary>
    const float Step = 1f / 30f;
    /// <summary>
    /// The message text that Tick logged last, empty while the panel was hidden. Tick compares each
    /// frame's text against it, so only changes are printed.
    /// </summary>
    static string shown = "";

    public static void Main()
    {
        // Scene builders and prefabs are registered before the first scene is loaded by name.
        Scenes.Register();
        SceneManager.LoadScene("splash");
        while (SceneManager.GetActiveScene().name == "splash") Host.Step(Step);
        // This lookup runs only after the splash loop has left the splash scene.
        AudioManagerMenu menu = GameObject.Find("AudioManagerMenu").GetComponent<AudioManagerMenu>();
        Host.Step(Step);
        // menu.music indexes sounds; Scenes.Menu lists menu_music first and menu_click second.
        AudioSource music = menu.sounds[menu.music].source;
        Console.WriteLine($"frame {Host.Frame}: main menu; music {(music.isPlaying ? "playing" : "silent")} at volume {music.volume:0.00}");

        // The menu's freeplay choice, as the game's menu leaves it
        Freeplay_link link = Scenes.Freeplay("sequence_1", 1);
        link.time_of_day = 3; // cycling
        link.sediment = 1;
        SceneManager.LoadScene("level_1");
        // controls.CTRL is the static instance of the level's controls.
        controls ctrl = controls.CTRL;
        // Steps until keyboard input is enabled, but for no more than 600 frames, logging message
        // changes through Tick meanwhile.
        for (int i = 0; i < 600 && !ctrl.keyboard_input_enabled; i++) Tick();
        Transform objects = GameObject.Find("objects").transform;
        // Counts the grandchildren of objects, inactive ones included. The direct children are the
        // cells, and the placed objects sit one level below them.
        int placed = objects.GetComponentsInChildren<Transform>(true).Count(t => t.parent != null && t.parent.parent == objects);
        // Passing true makes the count include inactive signals.
        int signals = objects.GetComponentsInChildren<semaphore>(true).Length;
        Console.WriteLine($"frame {Host.Frame}: level_1 loaded: {placed} objects in {objects.childCount} cells, {signals} signals; time scale {Time.timeScale}, input {(ctrl.keyboard_input_enabled ? "on" : "off")}");
        for (int i = 0; i < 90; i++) Tick();
        ObjectsGenerator og = objects.GetComponent<ObjectsGenerator>();
        // The path point at the chosen start index is printed beside the train's position so the
        // two can be compared.
        Console.WriteLine($"frame {Host.Frame}: time {Time.time:0.0} s; main train start point {og.Main_train_start_point} of ({string.Join(", ", og.Main_train_start_points)}), increment {og.Main_train_start_increment}, the train standing at {og.maintrain.transform.position} (path point {PathAnalizer.PA.points[og.Main_train_start_point]}); targets: " +
            string.Join("; ", ctrl.targets.Select(t => $"type {t.type} station {t.station} path {t.path}")));
        Console.WriteLine($"frame {Host.Frame}: FPS label \"{Host.GuiText}\" (version, frames a second)");
        Light sun = GameObject.Find("Directional Light").GetComponent<Light>();
        Console.WriteLine($"frame {Host.Frame}: time of day cycling, phase {ctrl.timeOfDay} (0 day, 1 sunset, 2 night, 3 sunrise); light {sun.intensity:0.00} RGB({sun.color.r:0.00}, {sun.color.g:0.00}, {sun.color.b:0.00})");
        // Without an argument, FindObjectsOfType returns active objects only.
        DummyTrain[] ai = UnityEngine.Object.FindObjectsOfType<DummyTrain>();
        Console.WriteLine($"frame {Host.Frame}: {ai.Length} AI trains made: " + string.Join(", ", ai.Select(t => $"{t.sourceName} at point {t.start_cur}")));

        switch_detect sd = GameObject.Find("switch_indicator").GetComponent<switch_detect>();
        // These are the first and second children of the indicator's branches object, which
        // Scenes.SwitchIndicator creates in the order forward, then turn.
        Transform fwd = sd.transform.GetChild(0).GetChild(0), turn = sd.transform.GetChild(0).GetChild(1);
        // Unlike the count above, this list takes only active signals, sorted by block. Each light
        // is named by the semaphore colour field whose value its property block holds.
        Console.WriteLine($"frame {Host.Frame}: signals " + string.Join(", ", objects.GetComponentsInChildren<semaphore>().OrderBy(s => s.block).Select(s => $"block {s.block} {Scenes.Lit(s, s.light.transform)}")) +
            $"; switch indicator: forward {Scenes.Lit(sd, fwd)}, turn {Scenes.Lit(sd, turn)}, {(fwd.localScale.z > turn.localScale.z ? "forward" : "turn")} enlarged, no-electricity warning {(GameObject.Find("no_electricity") ? "on" : "off")}");
        // Names the clip of every AudioSource on the component's object or below it that both
        // loops and is playing.
        string Loops(Component c) => string.Join(", ", c.GetComponentsInChildren<AudioSource>().Where(s => s.loop && s.isPlaying).Select(s => s.clip.name));
        Console.WriteLine($"frame {Host.Frame}: sound: {Loops(AudioManager.AM)}; main train: {Loops(GameObject.Find("Main_train_sound").transform)}; blockers: {string.Join(", ", GameObject.Find("tupiki").GetComponentsInChildren<Blocker>().Where(b => b.audiosource.isPlaying).Select(b => b.name))}; AI trains near: " +
            string.Join("; ", ai.Where(d => d.near_main_status).Select(d => $"{d.name} ({Loops(d)})")));
        // Passing true includes inactive poles, so activeSelf can then separate the shown poles
        // from all the placed ones.
        ElectricShock[] poles = UnityEngine.Object.FindObjectsOfType<ElectricShock>(true);
        Console.WriteLine($"frame {Host.Frame}: {poles.Length} electric poles placed, {poles.Count(p => p.gameObject.activeSelf)} shown");
        // Runs 400 more frames, about 13.3 s, only to log message changes.
        for (int i = 0; i < 400; i++) Tick();

        // A frame that logs the on-screen message when it changes
        void Tick()
        {
            Host.Step(Step);
            // The panel is reached with transform.Find because GameObject.Find skips inactive
            // objects, and the panel may be hidden.
            GameObject panel = GameObject.Find("Canvas").transform.Find("Panel_Messages").gameObject;
            // A hidden panel counts as empty text. The Text is searched with inactive children
            // included.
            string now = panel.activeSelf ? panel.GetComponentInChildren<Text>(true).text : "";
            if (now != shown) Console.WriteLine($"frame {Host.Frame}: " + (now == "" ? "messages hidden" : "on screen: " + now));
            shown = now;
        }
    }
}
