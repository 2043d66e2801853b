/*
 * Turns a named character's AI on or off when the action starts, then finishes at once; the name
 * and the flag come from XML child elements.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    // Switches a character's idle behaviour (its AI) on or off.
    internal class ActionIdleEnable : ActionBase
    {
        public string Character;
        public bool enable;

        public override void Start()
        {
            base.Start();
            // An empty name is offered to the stage's owner, which may fill it in through the ref
            // argument.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(Character))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref Character);
            }
            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(Character);
            if (character != null && character.CharacterAI != null)
            {
                character.CharacterAI.Enable(enable);
            }
            else
            {
                Debug.LogErrorFormat("[ActionIdleEnable] no character {0}", Character);
            }
            Finish();
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            return ActionXml.Read(subtree, (name, value) =>
            {
                if (name == "character") Character = value;
                // Convert.ToBoolean accepts only true or false text; anything else throws, which
                // ActionXml.Read catches, logs and turns into a false result.
                if (name == "enable") enable = Convert.ToBoolean(value);
            });
        }
    }
}
