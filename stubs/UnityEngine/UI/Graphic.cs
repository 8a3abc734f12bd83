// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity UI).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps what is set on it and draws nothing. A dirty graphic is rebuilt at the next frame
    /// start (its OnPopulateMesh fills a VertexHelper), as the engine rebuilds before drawing;
    /// enabling it makes it dirty.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static readonly HashSet<Graphic> dirty = new HashSet<Graphic>();
        static Material s_DefaultMaterial;

        static Graphic()
        {
            EngineHost.FrameStarting += RebuildDirty;
        }

        Color m_Color = Color.white;
        protected Material m_Material;
        readonly VertexHelper mesh = new VertexHelper();

        public virtual Color color
        {
            get => m_Color;
            // Every set marks the vertices dirty in this stub, even when the color is unchanged;
            // Unity's skips an equal value.
            set
            {
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set
            {
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Material defaultMaterial
        {
            get
            {
                if (s_DefaultMaterial == null)
                    s_DefaultMaterial = new Material((Shader)null);
                return s_DefaultMaterial;
            }
        }

        /// <summary>
        /// Null in this stub; Unity's Graphic gives a plain white texture when none is set.
        /// </summary>
        public virtual Texture mainTexture => null;

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform => transform as RectTransform;

        public CanvasRenderer canvasRenderer
        {
            get
            {
                return TryGetComponent(out CanvasRenderer found) ? found : null;
            }
        }

        /// <summary>The nearest canvas at or above this object.</summary>
        public Canvas canvas
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    if (t.TryGetComponent(out Canvas found))
                        return found;
                }
                return null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        public virtual void SetAllDirty()
        {
            SetMaterialDirty();
            SetVerticesDirty();
        }

        public virtual void SetVerticesDirty()
        {
            dirty.Add(this);
        }

        /// <summary>
        /// Does nothing in this stub; Unity's queues the graphic for a material rebuild.
        /// </summary>
        public virtual void SetMaterialDirty()
        {
        }

        public virtual void SetNativeSize()
        {
        }

        /// <summary>Fills the rect as one quad in the graphic's color.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>
        /// Whether the graphic takes a pointer at this screen point, its rect aside: it must be
        /// active, and no CanvasGroup above it may have blocksRaycasts off.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
                return false;
            // Only CanvasGroups are asked here; Unity's walk also asks other raycast filters, such
            // as masks.
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.TryGetComponent(out CanvasGroup g) || !g.enabled)
                    continue;
                if (!g.blocksRaycasts)
                    return false;
                if (g.ignoreParentGroups)
                    return true;
            }
            return true;
        }

        void Rebuild()
        {
            mesh.Clear();
            // The mesh stays here and never reaches the CanvasRenderer; Unity's rebuild hands it
            // to the renderer.
            OnPopulateMesh(mesh);
        }

        static void RebuildDirty()
        {
            if (dirty.Count == 0)
                return;
            var list = new List<Graphic>(dirty);
            dirty.Clear();
            foreach (var g in list)
            {
                if (g == null || !g.isActiveAndEnabled)
                    continue;
                try
                {
                    g.Rebuild();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
