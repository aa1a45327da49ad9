// Stand-in for TextMesh Pro (TMPro): text components that keep their text and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : TMP_Text { }
}
