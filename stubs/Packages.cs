// Stand-in for Unity's SceneManager (it builds scenes through Engine), TextMeshPro's text, Unity
// UI's Image and the outside Outline effect (a renderer): each only holds what src/ sets on it.
namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
        public float fontSize;
        public UnityEngine.Color color;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

public class Outline : UnityEngine.Behaviour
{
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // Outside a step (the host's first load) the scene is built at once.
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}
