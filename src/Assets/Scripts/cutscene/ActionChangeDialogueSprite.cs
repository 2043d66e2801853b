/*
 * Cutscene action that swaps a sprite on a named object in the character dialogue window and
 * finishes in the same call. Start looks up the window registered as "CharacterDialogue" and
 * passes it the object name, sprite type, sprite name and the showExplPoint flag, then calls
 * Finish. ReadXml fills those four fields and the wait flag from child elements.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionChangeDialogueSprite : ActionBase
    {
        public string dialogueObjectName;
        public string spriteName;
        /// <summary>
        /// Parsed from text with case ignored; text that matches no member name makes Enum.Parse
        /// throw, so ReadXml returns false.
        /// </summary>
        public DialogueGameObjectSpriteType spriteType;
        public bool showExplPoint;

        private UICharacterDialogueWindow _dialogueWindow;
        
        public override void Start()
        {
            base.Start();
            // The window is looked up on every Start, so it must be registered with the UI
            // controller by the time the action runs.
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.ChangeDialogueSprite(dialogueObjectName, spriteType, spriteName, showExplPoint);
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }
        
        #region Xml

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            var localName = string.Empty;
            var value = string.Empty;

            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    localName = subtree.Name;
                    // Moves from the element onto its text node so that Value holds the setting;
                    // unknown element names fall through the switch.
                    subtree.Read();
                    value = subtree.Value;
                    switch (localName)
                    {
                        case "dialogueobjectname":
                            dialogueObjectName = value;
                            break;
                        case "spritename":
                            spriteName = value;
                            break;
                        case "spritetype":
                            // A value that differs from a member name only in letter case still
                            // parses, because the ignore-case argument is true.
                            spriteType =
                                (DialogueGameObjectSpriteType)Enum.Parse(
                                    typeof(DialogueGameObjectSpriteType),
                                    value, true);
                            break;
                        case "showexplpoint":
                            showExplPoint = Convert.ToBoolean(value);
                            break;
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The message and the offending element name and value are logged on separate
                // lines before the method returns false.
                Debug.LogError(ex.Message);
                Debug.LogErrorFormat("{0} {1}", localName, value);
            }
            return false;
        }

        #endregion
    }
}
