// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement): the scene files are
// not here, so sceneLoaded hands the scene's name to the host, which builds its objects.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;

        /// <summary>Raised once the old scene is gone; the host builds the named scene here.</summary>
        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>The scene's objects go, those kept by DontDestroyOnLoad stay.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var o in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList())
            {
                Engine.Destroy(o);
            }
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active);
        }

        internal static void Reset()
        {
            active = default;
            sceneLoaded = null;
        }
    }
}
