// Stand-in for Unity's UnityEngine.UI Text: a label as data.
namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
    }
}
