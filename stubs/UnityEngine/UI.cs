// Stand-in for the Unity engine, not the engine itself: the UI components the scripts use, and the
// layout group base that the layout pass drives.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public bool resizeTextForBestFit;
        public int resizeTextMaxSize = 40;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1;
        public bool ignoreLayout;
    }

    public static class LayoutUtility
    {
        public static float GetMinWidth(RectTransform rect) => Mathf.Max(rect.GetComponent<LayoutElement>()?.minWidth ?? 0, 0);
        public static float GetMinHeight(RectTransform rect) => Mathf.Max(rect.GetComponent<LayoutElement>()?.minHeight ?? 0, 0);
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;

        private readonly List<RectTransform> _rectChildren = new List<RectTransform>();

        protected List<RectTransform> rectChildren => _rectChildren;
        public RectTransform rectTransform => (RectTransform) transform;

        /// <summary>Gathers the active RectTransform children that take part in the layout.</summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            _rectChildren.Clear();
            foreach (var child in transform.children)
            {
                if (!(child is RectTransform rect) || !child.gameObject.activeInHierarchy) continue;
                var element = child.GetComponent<LayoutElement>();
                if (element == null || !element.ignoreLayout) _rectChildren.Add(rect);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected void SetProperty<T>(ref T currentValue, T newValue) => currentValue = newValue;

        /// <summary>No layout here sits above a group and reads its own size, so nothing is kept.</summary>
        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
        }

        /// <summary>Sets the child's size on the axis and places it pos from the group's left (axis 0)
        /// or top (axis 1) edge.</summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            var sizeDelta = rect.sizeDelta;
            var local = rect.localPosition;
            var area = rectTransform.rect;
            if (axis == 0)
            {
                sizeDelta.x = size;
                local.x = area.xMin + pos + size / 2;
            }
            else
            {
                sizeDelta.y = size;
                local.y = area.yMax - pos - size / 2;
            }

            rect.sizeDelta = sizeDelta;
            rect.localPosition = local;
        }
    }
}
