/*
 * Stand-in for Unity's SceneManagement: a load takes effect at the end of the frame, when the
 * objects not kept with DontDestroyOnLoad go and the active scene changes. Scenes have no content
 * here; the host builds what the new scene holds. Build indices come from Host.scenes.
 */
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Host.activeScene;
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Host.LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < Host.scenes.Length) Host.LoadScene(Host.scenes[sceneBuildIndex]);
            else Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded: it is not in the build settings.");
        }
    }
}
