/*
 * Draws an outline around UI Text by copying the text's vertices eight times, each shifted by
 * effectDistance in one of eight directions (diagonals, then horizontals, then verticals) and
 * tinted with effectColor. ModifyMesh scales the distance for best-fit text, runs ApplyShadow once
 * per direction over the block appended by the previous pass, and rebuilds the mesh. The property
 * setters mark the graphic's vertices dirty so the effect is recomputed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Effects/Extensions/Nicer Outline")]
    public class NicerOutline : BaseMeshEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        [SerializeField]
        private bool m_UseGraphicAlpha = true;

        public Color effectColor
        {
            get { return m_EffectColor; }
            // Each setter calls SetVerticesDirty so the next rebuild reruns ModifyMesh with the
            // new value.
            set
            {
                m_EffectColor = value;
                if (graphic != null)
                {
                    graphic.SetVerticesDirty();
                }
            }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set
            {
                // Each axis is clamped to the range -600 to 600 first, and a clamped value equal
                // to the stored one returns without dirtying the mesh.
                value.x = Mathf.Clamp(value.x, -600f, 600f);
                value.y = Mathf.Clamp(value.y, -600f, 600f);

                if (m_EffectDistance == value)
                {
                    return;
                }

                m_EffectDistance = value;
                if (graphic != null)
                {
                    graphic.SetVerticesDirty();
                }
            }
        }

        public bool useGraphicAlpha
        {
            get { return m_UseGraphicAlpha; }
            set
            {
                m_UseGraphicAlpha = value;
                if (graphic != null)
                {
                    graphic.SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Shifts vertices start through end-1 in place and appends an unshifted copy of each to
        /// the list's end, so the shadow keeps the old slots and the original moves after it. With
        /// one glyph of 6 vertices, a call over 0 to 6 leaves the shadow at 0 to 5 and the
        /// originals at 6 to 11.
        /// </summary>
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            int neededCapacity = verts.Count * 2;
            if (verts.Capacity < neededCapacity)
            {
                verts.Capacity = neededCapacity;
            }

            for (int i = start; i < end; ++i)
            {
                UIVertex vertex = verts[i];
                verts.Add(vertex);

                Vector3 shiftedPosition = vertex.position;
                shiftedPosition.x += x;
                shiftedPosition.y += y;
                vertex.position = shiftedPosition;

                Color32 shadowColor = color;
                if (m_UseGraphicAlpha)
                {
                    // Scales the effect alpha by the source vertex's alpha, which is still
                    // unmodified here: effect alpha 128 on a vertex of alpha 128 gives 128*128/255
                    // = 64.
                    shadowColor.a = (byte)((shadowColor.a * verts[i].color.a) / 255);
                }
                vertex.color = shadowColor;
                verts[i] = vertex;
            }
        }

        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            int neededCapacity = verts.Count * 2;
            if (verts.Capacity < neededCapacity)
            {
                verts.Capacity = neededCapacity;
            }

            ApplyShadowZeroAlloc(verts, color, start, end, x, y);
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }

            Text text = GetComponent<Text>();
            if (!text)
            {
                return;
            }

            if (text.text == string.Empty)
            {
                return;
            }

            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);

            float bestFitRatio = 1f;
            if (text && text.resizeTextForBestFit)
            {
                // Shrinks the offset as best fit shrinks the font: 20 used against a max of 41
                // gives 20/40 = 0.5, so a (1, -1) distance becomes (0.5, -0.5).
                bestFitRatio = (float)text.cachedTextGenerator.fontSizeUsedForBestFit / (float)(text.resizeTextMaxSize - 1);
            }

            float distanceX = effectDistance.x * bestFitRatio;
            float distanceY = effectDistance.y * bestFitRatio;

            int start = 0;
            int end = verts.Count;
            // Each pass works on the originals the previous pass appended, so after eight passes N
            // vertices become 9N, with the eight shadows first and the unshifted text last, drawn
            // on top.
            ApplyShadow(verts, effectColor, start, verts.Count, distanceX, distanceY);

            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, distanceX, -distanceY);

            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, -distanceX, distanceY);

            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, -distanceX, -distanceY);

            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, distanceX, 0f);

            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, -distanceX, 0f);

            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, 0f, distanceY);

            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, 0f, -distanceY);

            // The expanded stream replaces the mesh as separate triangles.
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
