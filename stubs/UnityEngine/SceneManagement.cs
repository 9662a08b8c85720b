// Stand-in of the Unity engine for running the game's scripts without Unity: scenes, loaded by
// the builders the host registers.

namespace UnityEngine.SceneManagement;

public struct Scene
{
    internal int handle;
    public string name { get; internal set; }
}

public static class SceneManager
{
    public static Scene GetActiveScene() => World.active;
    // During a frame the load takes effect at the frame's end; from the host, at once.
    public static void LoadScene(string sceneName) => World.LoadScene(sceneName);
    public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.scene = scene.handle;
}
