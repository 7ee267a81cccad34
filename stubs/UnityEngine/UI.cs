// Stand-in for Unity's UI and TextMeshPro components: only the members that the scripts in src/
// and the example call. Nothing is drawn; the example prints them as text.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Component
    {
        public string text { get; set; } = "";
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text { get; set; } = "";
    }
}
