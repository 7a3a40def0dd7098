// Stand-in for Unity's SceneManager: a scene is built by the code the host registered for its name
// (Engine.RegisterScene); loading unloads all but DontDestroyOnLoad objects.
namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        /// <summary>Loads the scene at the end of the current frame (at once outside a frame).</summary>
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        /// <summary>Loads the scene over a few frames; progress stops at 0.9 until activation is allowed.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestSceneAsync(sceneName); }
    }
}
