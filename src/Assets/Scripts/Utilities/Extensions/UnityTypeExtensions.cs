using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public static class UnityTypeExtensions
    {
        public static Color SetAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        // Moves the pivot and the position with it, so the rect stays where it is.
        public static void SetPivot(this RectTransform rectTransform, Vector2 pivot)
        {
            var size = rectTransform.rect.size;
            var delta = pivot - rectTransform.pivot;
            var scale = rectTransform.localScale;
            rectTransform.pivot = pivot;
            rectTransform.localPosition += rectTransform.localRotation * new Vector3(delta.x * size.x * scale.x, delta.y * size.y * scale.y, 0f);
        }
    }
}
