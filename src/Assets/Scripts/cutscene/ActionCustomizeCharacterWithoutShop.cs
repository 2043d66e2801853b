/*
 * Cutscene action that shows or hides a character's customization items by skin name without going
 * through the shop. Start only calls Finish, and both Finish and ForceFinish apply the change
 * before the base call. CustomizeCharacter returns without effect when the character or its
 * customizer is missing.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Shop;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionCustomizeCharacterWithoutShop : ActionBase
    {
        public string characterName;
        public string skinName;
        public bool makeActive;

        public override void Start()
        {
            Finish();
        }

        public override void Finish()
        {
            CustomizeCharacter();
            base.Finish();
        }

        public override void ForceFinish()
        {
            CustomizeCharacter();

            base.ForceFinish();
        }

        public override void Update()
        {

        }

        void CustomizeCharacter()
        {
            var characterInstance = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
            if (characterInstance == null || characterInstance.CharacterCustomizer == null)
            {
                return;
            }
            for (int i = 0; i < characterInstance.CharacterCustomizer.Items.Length; i++)
            {
                CharacterCustomizeItem item = characterInstance.CharacterCustomizer.Items[i];
                // string.Equals here is ordinal and case-sensitive; every item whose SkinName
                // matches is set to makeActive.
                if (item.SkinName.Equals(skinName))
                {
                    item.gameObject.SetActive(makeActive);
                }

                // Character data is applied to the save storage once per item, whether or not that
                // item matched.
                MonoSingleton<StorageController>.Instance.SavesData.characterData.Apply();
            }
        }
    }
}
