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

    protected static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
