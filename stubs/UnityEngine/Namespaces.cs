// Stands in for the Unity engine: the UI text, and the namespaces that the scripts name in their
// using lines.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Named only in using lines; the game loads one scene and never switches.
    /// </summary>
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// Named only in a using line.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
