// Stand-in for the Unity engine's scene manager (UnityEngine.SceneManagement): a scene is built from the table that
// the host registers; LoadScene takes effect at the end of the frame, an unknown name is logged and loads nothing.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        string m_Name;

        internal Scene(string name) { m_Name = name; }

        public string name { get { return m_Name; } }
    }

    public class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(Engine.currentScene); }

        public static void LoadScene(string sceneName)
        {
            if (!Engine.scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.pendingScene = sceneName;
        }
    }
}
