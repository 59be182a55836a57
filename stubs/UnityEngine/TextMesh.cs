// Stand-in for Unity's TextMesh, Font and CharacterInfo (UnityEngine): text as data, fonts with fixed glyph metrics.
namespace UnityEngine {
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public struct CharacterInfo {
        public int index, size, advance, glyphWidth, glyphHeight;
        public FontStyle style;
    }

    public class Font : Object {
        public int fontSize = 16;
        // Host side: characters this font has no glyph for.
        public string missingGlyphs = "";

        public Font() { name = ""; }
        public Font(string name) { this.name = name; }

        public bool HasCharacter(char c) => missingGlyphs.IndexOf(c) < 0;

        // Every glyph advances 0.6 of the size (a space 1/3) and is 0.5 of it wide.
        public bool GetCharacterInfo(char c, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal) {
            int s = size > 0 ? size : fontSize;
            info = HasCharacter(c) ? new CharacterInfo {
                index = c, size = size, style = style, glyphHeight = s,
                advance = c == ' ' ? s / 3 : (int)System.Math.Round(s * 0.6f), glyphWidth = c == ' ' ? 0 : (int)System.Math.Round(s * 0.5f)
            } : new CharacterInfo();
            return HasCharacter(c);
        }

    }

    public class TextMesh : Component {
        public string text = "";
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
    }
}
