// Stand-in of the Unity engine for running the game's scripts without Unity: the host-facing part
// (not Unity API) that registers scenes and prefabs, runs frames and resets the world.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Host
{
    // The builder creates the scene's objects when SceneManager.LoadScene(name) runs.
    public static void RegisterScene(string name, Action build) => World.builders[name] = build;

    // Takes the prefab (and its children) out of the scene: no Awake/Start/Update, not found by
    // Find or FindObjectsOfType; Resources.Load(resourcesPath) returns it and Instantiate copies it.
    public static void RegisterPrefab(string resourcesPath, GameObject prefab)
    {
        var t = prefab.transform;
        t.parentT?.children.Remove(t);
        t.parentT = null;
        foreach (var g in prefab.GetComponentsInChildren<Transform>(true)) g.gameObject.prefab = true;
        World.prefabs[resourcesPath] = prefab;
        World.Sweep();
    }

    public static int Frame { get; private set; }

    // Touches reported by Input.touchCount/GetTouch, set by the host.
    public static readonly List<Touch> Touches = new();
    // The last text drawn by GUI.Label.
    public static string GuiText { get; internal set; }

    // One frame: Start, visibility (after Start, so a renderer's scripts have started before
    // OnBecameVisible), triggers, Update, coroutines, OnGUI, then the end of the frame (pending
    // destroys, then a scene load asked for during the frame).
    public static void Step(float deltaTime)
    {
        World.busy = true;
        try
        {
            Frame++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.now += Time.deltaTime;
            foreach (var b in World.behaviours.ToArray())
                if (Runs(b) && !b.started) { b.started = true; World.Call(b, "Start"); }
            World.Visibility();
            World.Triggers();
            foreach (var b in World.behaviours.ToArray()) if (Runs(b) && b.started) World.Call(b, "Update");
            World.StepRoutines();
            foreach (var b in World.behaviours.ToArray()) if (Runs(b) && b.started) World.Call(b, "OnGUI");
            World.EndOfFrame();
        }
        finally { World.busy = false; }
    }

    static bool Runs(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

    // Empties the world: objects (their OnDestroy runs), scenes, builders, prefabs, loaded
    // resources, PlayerPrefs, Time, Random, input, audio listener, GUI text and render settings.
    public static void Reset()
    {
        World.busy = World.building = false;
        foreach (var g in World.objects.ToArray()) if (g.transform.parentT is null) World.DestroyNow(g);
        foreach (var p in World.prefabs.Values) World.DestroyNow(p);
        World.Sweep();
        World.deferred.Clear();
        World.toDestroy.Clear();
        World.builders.Clear();
        World.prefabs.Clear();
        World.pendingLoad = null;
        World.active = new SceneManagement.Scene { handle = ++World.lastScene, name = "" };
        Resources.cache.Clear();
        PlayerPrefs.DeleteAll();
        Frame = 0;
        Time.now = 0;
        Time.deltaTime = Time.unscaledDeltaTime = 0;
        Time.timeScale = 1;
        Random.InitState(0);
        Touches.Clear();
        GuiText = null;
        AudioListener.pause = false;
        AudioListener.volume = 1;
        RenderSettings.ambientLight = RenderSettings.DefaultAmbient;
        RenderSettings.fogColor = RenderSettings.DefaultFog;
        Debug.unityLogger.logEnabled = true;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }
}
