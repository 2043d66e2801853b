/*
 * Base for the creator's palette buttons. A click on the button registers this action through
 * CreatorControlAssistant.SetDelegate, and subclasses implement DoAction to edit a CreatorSlot.
 * The hover methods tint the button's Image gray and restore the color cached in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.Creator
{
    public abstract class BaseCreatorAction : MonoBehaviour
    {
        private Image sprite;
        private Color defaultColor;
        private bool isActive;

        public abstract void DoAction(CreatorSlot slot);

        protected BaseCreatorAction()
        {
        }

        private void Start()
        {
            sprite = GetComponent<Image>();
            if (sprite != null)
            {
                defaultColor = sprite.color;
            }

            isActive = false;
        }

        public virtual void ActiveHover()
        {
            if (sprite != null)
            {
                sprite.color = Color.gray;
            }

            isActive = true;
        }

        public virtual void DisActiveHover()
        {
            if (sprite != null)
            {
                sprite.color = defaultColor;
            }

            isActive = false;
        }

        protected virtual void Awake()
        {
            // This needs a Button on the same object. Instances made with new, as the lawnmower
            // action does, get no Awake call and so no listener.
            GetComponent<Button>().onClick.AddListener(SetAction);
        }

        protected virtual void SetAction()
        {
            MonoSingleton<CreatorControlAssistant>.Instance.SetDelegate(this);
        }
    }
}
