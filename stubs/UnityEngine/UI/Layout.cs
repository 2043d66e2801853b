// Stand-in for Unity UI's layout components: they hold their settings; a content size fitter applies the preferred size of its object's layout elements.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float preferredWidth { get; }

        float preferredHeight { get; }
    }

    public class LayoutElement : UIBehaviour, ILayoutElement
    {
        [SerializeField]
        private float m_PreferredWidth = -1f;

        [SerializeField]
        private float m_PreferredHeight = -1f;

        public float preferredWidth
        {
            get { return m_PreferredWidth; }
            set { m_PreferredWidth = value; }
        }

        public float preferredHeight
        {
            get { return m_PreferredHeight; }
            set { m_PreferredHeight = value; }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        [SerializeField]
        private FitMode m_HorizontalFit;

        [SerializeField]
        private FitMode m_VerticalFit;

        public virtual void SetLayoutHorizontal()
        {
            Fit(RectTransform.Axis.Horizontal, m_HorizontalFit);
        }

        internal void Fit()
        {
            Fit(RectTransform.Axis.Horizontal, m_HorizontalFit);
            Fit(RectTransform.Axis.Vertical, m_VerticalFit);
        }

        private void Fit(RectTransform.Axis axis, FitMode mode)
        {
            var rect = transform as RectTransform;
            if (mode == FitMode.Unconstrained || rect == null)
            {
                return;
            }
            var size = 0f;
            foreach (var element in GetComponents<ILayoutElement>())
            {
                if (!(element is Behaviour) || ((Behaviour)element).isActiveAndEnabled)
                {
                    // MinSize is fitted to the preferred size too, unlike Unity, which uses the
                    // minimum size for that mode.
                    size = Mathf.Max(size, axis == RectTransform.Axis.Horizontal ? element.preferredWidth : element.preferredHeight);
                }
            }
            rect.SetSizeWithCurrentAnchors(axis, size);
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            // Only content size fitters are applied, from the last found to the first, unlike
            // Unity, which also lets layout groups arrange their children.
            var fitters = layoutRoot.GetComponentsInChildren<ContentSizeFitter>();
            for (var i = fitters.Length - 1; i >= 0; i--)
            {
                fitters[i].Fit();
            }
        }

        // Unity rebuilds a marked layout before the next frame is drawn; nothing is drawn here, so it is rebuilt at once.
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            ForceRebuildLayoutImmediate(rect);
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField]
        private float m_MatchWidthOrHeight;

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }
    }
}
