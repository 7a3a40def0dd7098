// Stand-in for Unity's UnityEngine.UI graphics: Graphic (colour, material), Text, Image and the
// Shadow/Outline effects. They hold their state; nothing is drawn (the host's text screen shows Text).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;

        /// <summary>The width the text would take: half the font size a narrow character, the full size a wide one.</summary>
        public float preferredWidth
        {
            get
            {
                float w = 0;
                foreach (char c in text ?? "")
                {
                    // Characters below U+2E80 count as half width; Unity measures text with its
                    // font instead.
                    w += c < 0x2E80 ? fontSize * 0.5f : fontSize;
                }
                return w;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        public float preferredWidth { get { return sprite != null ? sprite.rect.width : 0; } }
        public float preferredHeight { get { return sprite != null ? sprite.rect.height : 0; } }

        public void SetNativeSize()
        {
            RectTransform rt = GetComponent<RectTransform>();
            if (rt != null && sprite != null)
            {
                rt.sizeDelta = new Vector2(preferredWidth, preferredHeight);
            }
        }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }
}
