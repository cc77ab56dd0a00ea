// Stand-in for Unity's UI components (UnityEngine.UI). It is not Unity UI: nothing is drawn; the
// components only hold their values.
namespace UnityEngine.UI
{
    public sealed class Text : Component
    {
        public string text = "";
    }

    public sealed class Image : Component
    {
        public Sprite sprite;
    }
}
