// Starts the game's scenes on the engine stand-in and logs what a player gets.
using System;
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
    }
}
