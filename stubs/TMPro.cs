// Stand-in for TextMesh Pro's UI text: its text and colour are stored, nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
