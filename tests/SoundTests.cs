/*
 * Checks the audio of a freeplay level on the hard setting: the main train's engine, idle, knock
 * and brake loops, their fade on a crash, an AI train's sources by distance, the positional-sound
 * pool and the music threshold. Each test builds the level with Train() and sets values on the
 * train before running frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : World
{
    static AudioManager am => AudioManager.AM;
    static AudioSource Source(int i) => am.sounds[i].source;

    static MainTrain Train()
    {
        Scenes.Freeplay("sequence_1", 2); // hard: every blocker stays
        Level("level_1");
        return GameObject.Find("train").GetComponent<MainTrain>();
    }

    [Fact]
    public void The_main_train_drives_its_loops_while_music_ambient_and_blockers_play()
    {
        MainTrain t = Train();
        // Music and ambient start with the level, as does a kept blocker's own source; blocker_3
        // has no AudioSource at all.
        Assert.True(Source(am.music).isPlaying && Source(am.ambient).isPlaying);
        Assert.True(Find<Blocker>("blocker_1").audiosource.isPlaying);
        Assert.Null(GameObject.Find("tupiki").transform.Find("blocker_3").GetComponent<AudioSource>());

        t.speed = 50f;
        t.engine_force_mult = 1f;
        Frames(15);
        // After 15 frames at speed 50 with full engine force, the engine loop is at volume 0.5 and
        // pitch 1, idle is silent, and the rail knock is at volume 0.72 and pitch 0.965.
        Assert.Equal(0.5f, Source(am.main_engine_source).volume, 2);
        Assert.Equal(1f, Source(am.main_engine_source).pitch, 3);
        Assert.Equal(0f, Source(am.main_idle_source).volume);
        Assert.Equal(0.72f, Source(am.main_rail_knock).volume, 3);
        Assert.Equal(0.965f, Source(am.main_rail_knock).pitch, 3);

        AudioManager first = am;
        new GameObject("AudioManager_2").AddComponent<AudioManager>(); // a second one destroys itself
        Frames(1);
        // The static manager is still the first one, and the first one is still alive.
        Assert.True(am == first && first);
    }

    [Fact]
    public void The_brake_starts_and_stops_only_on_a_jump_over_0_8()
    {
        MainTrain t = Train();
        AudioSource brake = Source(am.main_brake_source);
        // One frame per step: 0.5 from rest leaves the brake silent, 1 starts it, a fall back to
        // 0.5 keeps it playing, and 0 stops it.
        foreach (var (force, playing) in new[] { (0.5f, false), (1f, true), (0.5f, true), (0f, false) })
        {
            t.brake_force_mult = force;
            Frames(1);
            Assert.Equal(playing, brake.isPlaying);
        }
    }

    [Fact]
    public void A_crash_fades_all_the_main_loops()
    {
        MainTrain t = Train();
        (t.speed, t.engine_force_mult, t.brake_force_mult) = (9f, 1f, 1f);
        Frames(30);
        int[] loops = { am.main_engine_source, am.main_engine_source_secondary, am.main_idle_source, am.main_noise_source, am.main_brake_source, am.main_rail_knock };
        float[] before = loops.Select(i => Source(i).volume).ToArray();
        t.crash_brake_force = 1f;
        Frames(1);
        // Each of the six loops must be quieter one frame after the crash brake force is set.
        Assert.All(loops.Select((i, k) => Source(i).volume < before[k]), Assert.True);
    }

    [Fact]
    public void An_AI_trains_sources_start_when_it_comes_near_and_stop_when_it_leaves()
    {
        Train();
        DummyTrain d = Object.FindObjectsOfType<DummyTrain>()[0];
        AudioSource[] s = d.GetComponentsInChildren<AudioSource>(); // engine, knock, brake
        Vector3 near = d.transform.position;
        (d.engine_force_mult, d.speed) = (1f, 20f);
        // At 1000 m on x none of its sources plays; back at its start, the engine and knock play
        // while the brake stays off.
        d.transform.position = new Vector3(1000f, 0f, 0f);
        Frames(2);
        Assert.All(s, a => Assert.False(a.isPlaying));
        d.transform.position = near;
        Frames(2);
        Assert.Equal(new[] { true, true, false }, s.Select(a => a.isPlaying));
    }

    [Fact]
    public void A_positional_sound_is_dropped_within_0_1_of_the_last_or_with_all_eight_sources_busy()
    {
        Train();
        controls ctrl = controls.CTRL;
        AudioSource[] pool = Object.FindObjectsOfType<AudioSource>().Where(a => a.name.StartsWith("Positional_sound_")).ToArray();
        int played = 0;
        for (int i = 0; i < 10; i++)
        {
            // The timer advances 0.2 s before every call except the second, which gets only 0.05
            // s; that call falls within 0.1 of the first and is dropped.
            ctrl.timer += i == 1 ? 0.05f : 0.2f;
            am.Play_Positional_Sound(am.svistok, Vector3.zero, 500f, 1f);
            played = pool.Sum(a => a.oneShots.Count);
            if (i == 1) Assert.Equal(1, played);
        }
        // Ten calls minus the one that came too soon leave nine; with no frame run between calls,
        // the ninth finds all eight sources busy, so eight play.
        Assert.Equal(8, played);
    }

    [Fact]
    public void Music_is_not_started_at_a_music_volume_of_0_05()
    {
        PlayerPrefs.SetFloat("MusicVolume", 0.05f);
        Train();
        // A music volume of 0.05 keeps the music from starting, while ambient still plays.
        Assert.False(Source(am.music).isPlaying);
        Assert.True(Source(am.ambient).isPlaying);
    }
}
