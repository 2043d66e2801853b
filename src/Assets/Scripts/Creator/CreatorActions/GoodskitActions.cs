/*
 * Builds a goods kit from several color dropdowns and a cover type dropdown, shows each color
 * choice as a sprite, and adds the kit to the given slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Match3Engine.Creator
{
    public class GoodskitAction : BaseCreatorAction
    {
        private int[] kitChips;

        public TMP_Dropdown[] colorDropdowns;
        public Image[] colorImages;
        public Sprite[] sprites;
        public TMP_Dropdown coverTypeDropdownInput;

        public void OnChangeDropdown()
        {
            // Each image shows sprites[value] for the dropdown at the same index, so there must be
            // at least as many dropdowns as images.
            for (int i = 0; i < colorImages.Length; i++)
            {
                int value = colorDropdowns[i].value;
                colorImages[i].sprite = sprites[value];
            }
        }

        public GoodskitAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {

            // Dropdown values are shifted down by one: options {0, 2, 3} become kit chips {-1, 1,
            // 2}.
            kitChips = Array.ConvertAll(colorDropdowns, element => element.value - 1);

            CreatorFieldAssistant.main.Ischanged = true;
            slot.AddGoodsKit(kitChips, coverTypeDropdownInput.value);
        }
    }
}
