// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are the builders the host registered with
// EngineHost.RegisterScene; LoadScene completes at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineHost.RequestLoad(s => s.name == sceneName, "'" + sceneName + "'"); }
        public static void LoadScene(int sceneBuildIndex) { EngineHost.RequestLoad(s => s.index == sceneBuildIndex, "with build index " + sceneBuildIndex); }
        public static Scene GetActiveScene() { return new Scene { name = EngineHost.activeScene.name, buildIndex = EngineHost.activeScene.index }; }
    }
}
