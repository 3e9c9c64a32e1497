// Stand-in for UnityEngine.SceneManagement: scenes are the builders the host registers with
// Engine.RegisterScene; LoadScene takes effect at the end of the frame, as in Unity.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single, Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.RequestSceneLoad(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.ActiveSceneName, buildIndex = Engine.ActiveSceneIndex };
        }
    }
}
