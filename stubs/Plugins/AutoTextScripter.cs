// Stand-in for the AutoTextScripter plug-in: Writer puts the text into a UI text (the plug-in types
// it out letter by letter), Eraser clears it.
using UnityEngine.UI;

namespace AutoTextScripter
{
    public static class TextScripter
    {
        public static void Writer(Text target, string text) => target.text = text;
        public static void Eraser(Text target) => target.text = "";
    }
}
