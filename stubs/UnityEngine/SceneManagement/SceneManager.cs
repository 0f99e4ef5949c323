// Stand-in for the Unity engine's scene manager: the scenes are the host's, in build order, and a
// requested load happens at the end of that frame (see World).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => World.RequestLoad(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => World.RequestLoad(World.Scenes.FindIndex(s => s.name == sceneName));
        public static Scene GetActiveScene() => new Scene { name = World.ActiveScene >= 0 ? World.Scenes[World.ActiveScene].name : "", buildIndex = World.ActiveScene };
    }
}
