// Stand-in for the scene part of Unity's Application (UnityEngine.CoreModule): the old LoadLevel API over SceneManager.
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Application
    {
        public static void LoadLevel(string name) => SceneManager.LoadScene(name, LoadSceneMode.Single);
    }
}
