// Stand-in for TextMesh Pro (TMPro): text components keeping their text.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
