/*
 * Shows speech and icon bubbles for characters, drawing them from two pools that grow on demand.
 * Each pool starts with its scene template. A request reuses the first bubble that is inactive in
 * the hierarchy, or else clones the template under parent. It then calls Show on that bubble and
 * returns it through the out parameter.
 */
using CharacterSystem;
using System.Collections.Generic;
using UnityEngine;

public class UIBubbles : MonoBehaviour 
{
        private List<UIDialogueBubble> dialogueBubbles = new List<UIDialogueBubble>();

        private List<UIIconsBubble> iconsBubbles = new List<UIIconsBubble>();

        public Transform parent;
        public UIDialogueBubble dialogueBubble;
        public UIIconsBubble iconsBubble;
        
        // Unity Methods
        private void Awake()
        {
                // The templates are the first pool entries, so they are reused whenever they are
                // hidden.
                dialogueBubbles.Add(dialogueBubble);
                iconsBubbles.Add(iconsBubble);
        }


        // Our Methods

        public void ShowDialogueBubble(BaseCharacter baseCharacterController, string text, out UIDialogueBubble bubble)
        {
            bubble = dialogueBubbles.Find(e => !e.gameObject.activeInHierarchy);
            if (bubble == null)
            {
                bubble = Instantiate(dialogueBubble);
                dialogueBubbles.Add(bubble);
                bubble.transform.SetParent(this.parent);
            }
            bubble.Show(baseCharacterController, text);
        }

        public void ShowIconsBubble(BaseCharacter baseCharacterController, string iconsKey, out UIIconsBubble bubble)
        {
            bubble = iconsBubbles.Find(e => !e.gameObject.activeInHierarchy);
            
            if (bubble == null)
            {
                    bubble = Instantiate(iconsBubble);
                    iconsBubbles.Add(bubble);
                    
                    bubble.transform.SetParent(this.parent);
                    // SetParent keeps the world scale by default, so the clone's local scale is
                    // reset to one after reparenting.
                    bubble.transform.localScale = Vector3.one;
            }

            bubble.Show(baseCharacterController, iconsKey);
        }
}
