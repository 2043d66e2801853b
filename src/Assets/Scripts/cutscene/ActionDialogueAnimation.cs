/*
 * Cutscene action that plays an animation on a named object in the character dialogue window, with
 * an optional sound. It finishes once the window reports that object's animation is no longer
 * playing. Start fetches the "CharacterDialogue" window, passes it the object name, action type
 * and action value, and plays soundName from "QuestAudioContainer" when an audio manager exists.
 * ReadXml fills the object name, type, action value and wait flag from child elements.
 */
using System;
using System.Linq;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionDialogueAnimation : ActionBase
    {
        public string dialogueObjectName;
        public DialogueObjectActionType type;
        /// <summary>
        /// Extra argument passed unchanged to the window along with the action type.
        /// </summary>
        public string actionValue;
        /// <summary>
        /// ReadXml has no element for this field.
        /// </summary>
        public string soundName;

        private UICharacterDialogueWindow _dialogueWindow;
        
        public override void Start()
        {
            base.Start();
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.PlayDialogueAnimation(dialogueObjectName, type, actionValue);
            // The sound is skipped when no audio manager exists or soundName is null or empty; the
            // animation plays either way.
            if (MonoSingleton<AudioManager>.HasInstance && !string.IsNullOrEmpty(soundName)) {
                MonoSingleton<AudioManager>.Instance.PlayACSound("QuestAudioContainer", soundName);
            }
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            // Polled every frame for the one object this action animates.
            if (!_dialogueWindow.IsAnimationPlaying(dialogueObjectName))
            {
                Finish();
            }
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
                    // Steps from the element onto its text node so that Value holds the setting;
                    // element names not in the switch are ignored.
                    subtree.Read();
                    value = subtree.Value;
                    switch (localName)
                    {
                        case "dialogueobjectname":
                            dialogueObjectName = value;
                            break;
                        case "type":
                            // Parsed with case ignored; text naming no member throws, and the
                            // catch makes ReadXml return false.
                            type =
                                (DialogueObjectActionType)
                                    Enum.Parse(typeof(DialogueObjectActionType), value, true);
                            break;
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                        case "actionvalue":
                            actionValue = value;
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The message and the element name and value are logged on separate lines before
                // returning false.
                Debug.LogError(ex.Message);
                Debug.LogErrorFormat("{0} {1}", localName, value);
            }
            return false;
        }

        #endregion
    }
}
