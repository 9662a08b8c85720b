using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world: no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World
{
    protected const float Dt = 1f / 30f;

    protected World()
    {
        Host.Reset();
        Scenes.Register();
    }

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Host.Step(Dt);
    }

    protected static void Seconds(float s)
    {
        Frames(Mathf.CeilToInt(s / Dt));
    }

    // Loads a game scene and runs frames until the level is loaded and input is on.
    protected static controls Level(string scene)
    {
        SceneManager.LoadScene(scene);
        return Loaded();
    }

    protected static controls Loaded()
    {
        for (int i = 0; i < 300 && !controls.CTRL.keyboard_input_enabled; i++) Host.Step(Dt);
        return controls.CTRL;
    }

    protected static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
