// Starts the game's scenes on the engine stand-in and logs what a player gets.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const float Step = 1f / 30f;

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("splash");
        while (SceneManager.GetActiveScene().name == "splash") Host.Step(Step);
        AudioManagerMenu menu = GameObject.Find("AudioManagerMenu").GetComponent<AudioManagerMenu>();
        Host.Step(Step);
        AudioSource music = menu.sounds[menu.music].source;
        Console.WriteLine($"frame {Host.Frame}: main menu; music {(music.isPlaying ? "playing" : "silent")} at volume {music.volume:0.00}");

        // The menu's freeplay choice, as the game's menu leaves it
        Scenes.Freeplay("sequence_1", 1);
        SceneManager.LoadScene("level_1");
        controls ctrl = controls.CTRL;
        for (int i = 0; i < 600 && !ctrl.keyboard_input_enabled; i++) Host.Step(Step);
        Transform objects = GameObject.Find("objects").transform;
        int placed = objects.GetComponentsInChildren<Transform>(true).Count(t => t.parent != null && t.parent.parent == objects);
        int signals = objects.GetComponentsInChildren<semaphore>(true).Length;
        Console.WriteLine($"frame {Host.Frame}: level_1 loaded: {placed} objects in {objects.childCount} cells, {signals} signals; time scale {Time.timeScale}, input {(ctrl.keyboard_input_enabled ? "on" : "off")}");
        for (int i = 0; i < 90; i++) Host.Step(Step);
        ObjectsGenerator og = objects.GetComponent<ObjectsGenerator>();
        Console.WriteLine($"frame {Host.Frame}: time {Time.time:0.0} s; main train start point {og.Main_train_start_point} of ({string.Join(", ", og.Main_train_start_points)}), increment {og.Main_train_start_increment}; targets: " +
            string.Join("; ", ctrl.targets.Select(t => $"type {t.type} station {t.station} path {t.path}")));
        ElectricShock[] poles = UnityEngine.Object.FindObjectsOfType<ElectricShock>(true);
        Console.WriteLine($"frame {Host.Frame}: {poles.Length} electric poles placed, {poles.Count(p => p.gameObject.activeSelf)} shown");
    }
}
