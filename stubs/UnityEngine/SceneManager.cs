// Stands in for the Unity engine: UnityEngine.SceneManagement (the active scene is recorded; nothing is loaded or unloaded).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        // The build list: the first scene, then each scene in the order it was first loaded by name.
        private static readonly List<string> BuildScenes = new List<string> { "MainMenu" };
        private static Scene _active = new Scene("MainMenu", 0);

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName)
        {
            if (!BuildScenes.Contains(sceneName))
            {
                BuildScenes.Add(sceneName);
            }
            Load(new Scene(sceneName, BuildScenes.IndexOf(sceneName)));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Load(new Scene(sceneBuildIndex >= 0 && sceneBuildIndex < BuildScenes.Count ? BuildScenes[sceneBuildIndex] : "Scene" + sceneBuildIndex, sceneBuildIndex));
        }

        // Records the scene as active and restarts timeSinceLevelLoad.
        private static void Load(Scene scene)
        {
            _active = scene;
            Time._levelLoadTime = Time._time;
        }

        internal static void ResetScenes()
        {
            BuildScenes.RemoveRange(1, BuildScenes.Count - 1);
            _active = new Scene(BuildScenes[0], 0);
        }
    }
}
