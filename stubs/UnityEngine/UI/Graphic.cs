// Stand-in for the engine's UI graphics (Graphic, Text, Image): hold what the screen shows, cross-fade alpha over time, rebuild vertices through the mesh effects.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        float fadeFrom = 1f;
        float fadeTo = 1f;
        float fadeDuration;
        float fadeElapsed;
        bool fadeIgnoreTimeScale;
        bool verticesDirty = true;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; SetVerticesDirty(); }
        }

        public float alpha { get; private set; } = 1f;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = this.alpha;
            fadeTo = alpha;
            fadeDuration = duration;
            fadeElapsed = 0f;
            fadeIgnoreTimeScale = ignoreTimeScale;
            if (duration <= 0f || !gameObject.activeInHierarchy)
                this.alpha = alpha;
        }

        public void SetVerticesDirty()
        {
            verticesDirty = true;
        }

        /// <summary>
        /// The vertex list built here is dropped once the effects have run, so nothing reaches a
        /// renderer, unlike Unity, where a Graphic hands its mesh to its CanvasRenderer during the
        /// canvas rebuild rather than in Update.
        /// </summary>
        void Update()
        {
            if (alpha != fadeTo)
            {
                fadeElapsed += fadeIgnoreTimeScale ? EngineHost.FrameTime : Time.deltaTime;
                alpha = fadeElapsed >= fadeDuration ? fadeTo : Mathf.Lerp(fadeFrom, fadeTo, fadeElapsed / fadeDuration);
            }
            if (verticesDirty)
            {
                verticesDirty = false;
                VertexHelper vh = new VertexHelper();
                OnPopulateMesh(vh);
                foreach (BaseMeshEffect effect in GetComponentsInChildren<BaseMeshEffect>())
                    if (effect.gameObject == gameObject && effect.IsActive())
                        effect.ModifyMesh(vh);
            }
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Vector2 size = rectTransform != null ? rectTransform.sizeDelta : Vector2.zero;
            vh.AddUIVertexTriangleStream(Quad(size * -0.5f, size * 0.5f));
        }

        protected List<UIVertex> Quad(Vector2 min, Vector2 max)
        {
            List<UIVertex> quad = new List<UIVertex>();
            foreach (Vector2 corner in new Vector2[] { min, new Vector2(min.x, max.y), max, max, new Vector2(max.x, min.y), min })
            {
                UIVertex vertex = UIVertex.simpleVert;
                vertex.position = corner;
                vertex.color = m_Color;
                quad.Add(vertex);
            }
            return quad;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        public int fontSize = 14;
        public bool resizeTextForBestFit;
        public int resizeTextMaxSize = 40;
        readonly TextGenerator generator = new TextGenerator();

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; SetVerticesDirty(); }
        }

        public TextGenerator cachedTextGenerator
        {
            get
            {
                generator.fontSizeUsedForBestFit = resizeTextForBestFit ? BestFitSize() : fontSize;
                return generator;
            }
        }

        /// <summary>
        /// Best fit here assumes each character is half the font size wide and one size tall, and
        /// shrinks from resizeTextMaxSize down to 1 until the text fits, unlike Unity, which
        /// measures the font's glyphs and stops at resizeTextMinSize.
        /// </summary>
        int BestFitSize()
        {
            Vector2 area = rectTransform != null ? rectTransform.sizeDelta : Vector2.zero;
            int size = resizeTextMaxSize;
            while (size > 1 && area.x > 0f && area.y > 0f && !Fits(size, area))
                size--;
            return size;
        }

        bool Fits(int size, Vector2 area)
        {
            int perLine = Mathf.Max(1, Mathf.FloorToInt(area.x / (size * 0.5f)));
            int lines = 0;
            foreach (string line in m_Text.Split('\n'))
                lines += Mathf.Max(1, (line.Length + perLine - 1) / perLine);
            return lines * size <= area.y;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            float height = cachedTextGenerator.fontSizeUsedForBestFit;
            float width = height * 0.5f;
            int line = 0;
            int column = 0;
            foreach (char c in m_Text)
            {
                if (c == '\n')
                {
                    line++;
                    column = 0;
                    continue;
                }
                if (!char.IsWhiteSpace(c))
                    vh.AddUIVertexTriangleStream(Quad(new Vector2(column * width, -(line + 1) * height), new Vector2((column + 1) * width, -line * height)));
                column++;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; SetVerticesDirty(); }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { m_OverrideSprite = value; SetVerticesDirty(); }
        }
    }
}

namespace UnityEngine
{
    public class TextGenerator
    {
        public int fontSizeUsedForBestFit { get; internal set; }
    }
}
