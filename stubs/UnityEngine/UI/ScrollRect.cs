// Stand-in for Unity UI's ScrollRect: holds its scroll position (0..1 per axis); nothing is laid out or drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private Vector2 _normalizedPosition = new Vector2(0f, 1f);

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { _normalizedPosition.x = Mathf.Clamp01(value); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { _normalizedPosition.y = Mathf.Clamp01(value); }
        }
    }
}
