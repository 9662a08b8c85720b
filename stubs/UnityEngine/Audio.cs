// Stand-in of the Unity engine for running the game's scripts without Unity: audio state
// without sound output.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum AudioRolloffMode { Logarithmic, Linear, Custom }

public sealed class AudioClip : Object
{
    internal AudioClip(string name, float length) { this.name = name; this.length = length; }
    public float length { get; }
}

public sealed class AudioListener : Behaviour
{
    public static bool pause { get; set; }
    public static float volume { get; set; } = 1f;
}

// Plays for the clip's length in scaled time (Time.time), or until Stop when looped.
public sealed class AudioSource : Behaviour
{
    float vol = 1f;
    bool playing;
    double start, oneShotEnd;

    public AudioClip clip { get; set; }
    public float volume { get => vol; set => vol = Mathf.Clamp(value, 0f, 1f); }
    public float pitch { get; set; } = 1f;
    public bool loop { get; set; }
    public float spatialBlend { get; set; }
    public float maxDistance { get; set; } = 500f;
    public AudioRolloffMode rolloffMode { get; set; }
    public bool ignoreListenerPause { get; set; }
    public bool ignoreListenerVolume { get; set; }
    public bool playOnAwake { get; set; } = true;
    // Host-facing (not Unity API): every clip given to PlayOneShot, in order.
    public readonly List<AudioClip> oneShots = new();

    public bool isPlaying => playing && clip && (loop || Time.now < start + clip.length) || Time.now < oneShotEnd;

    public void Play() { playing = true; start = Time.now; }
    public void Stop() { playing = false; oneShotEnd = 0; }
    public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
    public void PlayOneShot(AudioClip clip, float volumeScale)
    {
        if (!clip) return;
        oneShots.Add(clip);
        oneShotEnd = Math.Max(oneShotEnd, Time.now + clip.length);
    }
}
