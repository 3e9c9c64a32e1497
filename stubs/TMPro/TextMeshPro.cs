// Stand-in for TextMesh Pro: a UI graphic that holds its text, which the host shows on screen.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
