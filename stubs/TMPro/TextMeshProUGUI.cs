// Stand-in for TextMesh Pro (namespace TMPro): TextMeshProUGUI, the UI text component. Not TextMesh Pro:
// written from the game's calls. Like the UI Text stand-in it keeps what the game sets and draws nothing;
// its colour is Graphic's.
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A UI text; keeps the text the game sets.</summary>
    public class TextMeshProUGUI : Graphic
    {
        /// <summary>The text shown.</summary>
        public string text { get; set; } = "";
    }
}
