// Stand-in for Unity's UI and TextMeshPro components: they only hold what the scripts set.

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;

        /// <summary>
        /// SetNativeSize is empty in this stub; Unity's Image resizes its RectTransform to the
        /// sprite's pixel size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class RawImage : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Button : Behaviour
    {
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }

    public class VerticalLayoutGroup : Behaviour
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; }
    }
}
