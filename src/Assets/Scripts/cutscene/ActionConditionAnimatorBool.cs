/*
 * Works by polling: Update re-reads the animator and caches the result for GetState. ReadXml fills
 * the fields from the character, parameter and value elements.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    // True while a bool parameter of the character's animator has the given value.
    internal class ActionConditionAnimatorBool : ActionConditionBase
    {
        public string characterName;
        public string parameter;
        public bool value;

        public override void Update()
        {
            // An empty name lets the stage's owner supply one through the ref argument. Once the
            // name is set, it is kept for later updates.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(characterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
            }
            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
            // The first Animator in the character's hierarchy is used. A missing character or
            // animator makes the condition false.
            var animator = character != null ? character.GetComponentInChildren<Animator>() : null;
            _state = animator != null && animator.GetBool(parameter) == value;
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);
            return ActionXml.Read(subtree, (name, text) =>
            {
                if (name == "character") characterName = text;
                if (name == "parameter") parameter = text;
                // Convert.ToBoolean throws on any text other than true or false.
                if (name == "value") value = Convert.ToBoolean(text);
            });
        }
    }
}
