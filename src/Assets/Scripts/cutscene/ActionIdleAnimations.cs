/*
 * Does all its work in Start and finishes in the same call, whether or not the character was
 * found. ReadXml collects the names, and each repeated add or remove element appends one more
 * entry.
 */
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    // Adds idle action sets (by asset name, kept in the game's action pool) to a character and removes idle stages by name.
    internal class ActionIdleAnimations : ActionBase
    {
        public string Character;
        public List<string> ToAdd = new List<string>();
        public List<string> ToRemove = new List<string>();

        public override void Start()
        {
            base.Start();
            // An empty name lets the stage's owner supply one through the ref argument.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(Character))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref Character);
            }
            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(Character);
            // A missing character, or one without CharacterAI, is logged as an error, and the
            // action still finishes.
            if (character == null || character.CharacterAI == null)
            {
                Debug.LogErrorFormat("[ActionIdleAnimations] no character {0}", Character);
                Finish();
                return;
            }
            // All removals run before any additions.
            ToRemove.ForEach(character.CharacterAI.RemoveActionsStage);
            ToAdd.ForEach(path => character.CharacterAI.AddActionStage(path, true));
            Finish();
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            return ActionXml.Read(subtree, (name, value) =>
            {
                if (name == "character") Character = value;
                if (name == "add") ToAdd.Add(value);
                if (name == "remove") ToRemove.Add(value);
            });
        }
    }
}
