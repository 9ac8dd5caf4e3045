// Stand-in for Unity's SceneManager (UnityEngine is not available here): scenes are built by the host's registered builders.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The load happens at the end of the current frame (Engine.Step).
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestSceneLoad(sceneBuildIndex);
    }
}
