// Stand-in for the engine's UnityEngine.SceneManagement: loads the scenes the host registered with EngineHost.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { EngineHost.LoadScene(sceneName, mode); }
    }
}
