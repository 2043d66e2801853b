/*
 * Data classes for cutscene steps covering the camera, dialogue sprites, chapter rewards, and
 * character behaviour driven by quests or skins. Each class is paired with one runtime action
 * type. XmlSerializer fills a node's public fields from XML, and the type attribute comes from the
 * fixed Type getter. GetAction then creates a new action and copies those fields across. None of
 * these overrides reads parentStage or validates anything, so null strings, empty lists and zero
 * values reach the actions unchanged.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Camera")]
    public class CameraNode : ActionNode
    {
        /// <summary>
        /// The setter discards any value it is given, so the attribute always reads back as the
        /// constant in the getter.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "camera"; }
            protected set { }
        }

        /// <summary>
        /// Together with y, this forms a Vector2 target in GetAction. For example, targetx 4 and
        /// targety -2 give (4, -2), with no axis swap, unlike the move nodes' ground-plane mapping.
        /// </summary>
        [XmlElement("targetx")]
        public float x;

        [XmlElement("targety")]
        public float y;

        /// <summary>
        /// Starts at 1 rather than 0, so a node with no &lt;speed&gt; element, or one built in code
        /// without setting it, still hands 1 to the action.
        /// </summary>
        [XmlElement("speed")]
        public float Speed = 1;

		/// <summary>
		/// DefaultValue only makes XmlSerializer omit the element when the field equals the empty
		/// string. It does not assign an empty string on load, so a missing element leaves the
		/// field null.
		/// </summary>
		[XmlElement("charactertofollow")]
		[System.ComponentModel.DefaultValue("")]
		public string CharacterToFollow;

		[XmlElement("detachcamera")]
		public bool DetachCamera;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionCamera ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.Target = new Vector2 (x, y);
			action.CharacterToFollow = CharacterToFollow;
			action.DetachCamera = DetachCamera;
            action.Speed = Speed;
            return action;
        }
    }

    [System.Serializable]
    [NodeGroupAttribute("Camera")]
    public class CameraZoomNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "camerazoom"; }
            protected set { }
        }

        /// <summary>
        /// Copied as read. An absent element gives 0 here, and an absent &lt;immediately&gt; gives
        /// false.
        /// </summary>
        [XmlElement("zoomvalue")]
        public float zoomValue;

        [XmlElement("immediately")]
        public bool immediately;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionCameraZoom ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.zoomValue = zoomValue;
            action.immediately = immediately;
            return action;
        }
    }

    /// <summary>
    /// Carries the dialogue object to change, a sprite name, and the sprite kind. Unlike the camera
    /// nodes, it has no NodeGroup attribute.
    /// </summary>
    [System.Serializable]
    public class ChangeDialogueSpriteNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "changedialoguesprite"; }
            protected set { }
        }

        [XmlElement("dialogueobjectname")]
        public string dialogueObjectName;

        [XmlElement("spritename")]
        public string spriteName;

        /// <summary>
        /// XmlSerializer reads an enum by member name from the element text, so renaming a
        /// DialogueGameObjectSpriteType member breaks existing XML that uses the old name.
        /// </summary>
        [XmlElement("spritetype")]
        public DialogueGameObjectSpriteType spriteType;

        [XmlElement("showexplpoint")]
        public bool showExplPoint;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionChangeDialogueSprite ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.dialogueObjectName = dialogueObjectName;
            action.spriteName = spriteName;
            action.spriteType = spriteType;
            action.showExplPoint = showExplPoint;
            return action;
        }
    }

    [System.Serializable]
    public class ChapterRewardNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "chapterreward"; }
            protected set { }
        }

        /// <summary>
        /// Both flags start true, so the action receives true for each one unless the XML
        /// explicitly sets it to false.
        /// </summary>
        [XmlElement("character1show")]
        public bool showCharacter1 = true;

        [XmlElement("character2show")]
        public bool showCharacter2 = true;

        public string clouds;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionChapterReward ();
            action.showCharacter1 = showCharacter1;
            action.showCharacter2 = showCharacter2;
            return action;
        }
    }

    [System.Serializable]
    [NodeGroupAttribute("Character")]
    public class CheckAvailableQuestsAndShowBubbleNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "checkavailablequestsandshowbuble"; }
            protected set { }
        }

        [XmlElement("character")]
        public string CharacterName;

        /// <summary>
        /// XmlElement on a list without XmlArray flattens it: each &lt;quests&gt; element directly
        /// under the node adds one entry, and there is no wrapper element.
        /// </summary>
        [XmlElement("quests")]
        public System.Collections.Generic.List<string> Quests;

        /// <summary>
        /// Read in the same flattened way as Quests. The two lists are handed over separately, and
        /// any pairing between their entries is left to the action.
        /// </summary>
        [XmlElement("textkeys")]
        public System.Collections.Generic.List<string> TextKeys;

        [XmlElement("duration")]
        public float Duration;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionCheckAvailableQuestsAndShowBubble();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            // Passes the node's own list instance, not a copy made here.
            action.Quests = Quests;
            action.TextKeys = TextKeys;
            action.Duration = Duration;
            return action;
        }
    }

    [System.Serializable]
    public class CheckAvailableQuestsAndShowQuestNotificationNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "checkavailablequestsandshowquestnotificationnode"; }
            protected set { }
        }

        [XmlElement("name")]
        public System.Collections.Generic.List<string> newQuestsName;

        [XmlElement("duration")]
        public float duration;

        [XmlElement("animationtype")]
        public AnimationType animationType;

        /// <summary>
        /// Mirrors the action's AnimationType. GetAction converts by numeric value (Left is 0,
        /// Right is 1), so both enums must keep the same member order.
        /// </summary>
        public enum AnimationType
        {
            Left,
            Right,
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionCheckAvailableQuestsAndShowQuestNotification();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.duration = duration;
            action.newQuestsName = newQuestsName;
            action.animationType = (ActionCheckAvailableQuestsAndShowQuestNotification.AnimationType)animationType;
            return action;
        }
    }

    [System.Serializable]
    [NodeGroupAttribute("Character")]
    public class CheckQuestsAndShowTextNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "checkquestsandshowtext"; }
            protected set { }
        }

        [XmlElement("character")]
        public string CharacterName;

        [XmlElement("quests")]
        public System.Collections.Generic.List<string> Quests;

        [XmlElement("textkeys")]
        public System.Collections.Generic.List<string> TextKeys;

        [XmlElement("dialogueid")]
        public string DialogueId;

        /// <summary>
        /// Serialized by enum member name. A missing element leaves the numeric value 0.
        /// </summary>
        [XmlElement("nameposition")]
        public DialogueNamePosition NamePosition;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionCheckQuestAndShowText();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.Quests = Quests;
            action.TextKeys = TextKeys;
            action.DialogueId = DialogueId;
            action.NamePosition = NamePosition;
            return action;
        }
    }

    /// <summary>
    /// None of this node's fields has an Xml attribute, so XmlSerializer maps each public field to
    /// an element named exactly like the field, such as &lt;CharacterName&gt; or &lt;Speed&gt;.
    /// </summary>
    [System.Serializable]
    [NodeGroupAttribute("Move")]
    public class CheckSkinAndGoToNamedPointNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "gotonamedpoint"; }
            protected set { }
        }

        public string CharacterName;
        public string BuildingName;
        public int DirectionToLookAfter;
        /// <summary>
        /// As unattributed lists, Skins and Points use XmlSerializer's default layout: a wrapper
        /// element named after the field, holding &lt;string&gt; items.
        /// </summary>
        public System.Collections.Generic.List<string> Skins;
        public System.Collections.Generic.List<string> Points;
        public float Speed;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionCheckSkinAndGoToNamedPoint();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.BuildingName = BuildingName;
            action.Skins = Skins;
            action.Points = Points;
            action.DirectionToLookAfter = DirectionToLookAfter;
            action.Speed = Speed;
            return action;
        }
    }
        
    [System.Serializable]
    [NodeGroupAttribute("Character")]
    public class CheckSkinAndPlayAnimationNode : ActionNode
    {
        public override string Type
        {
            get { return "checkskinandplayanimation"; }
            protected set { }
        }
        public string CharacterName;
        public string BuildingName;
        public System.Collections.Generic.List<string> Skins;
        public string Animation;
        /// <summary>
        /// Stored under this name but assigned to the action's Objects member in GetAction, so a
        /// search for the action's member name will not find this field.
        /// </summary>
        public System.Collections.Generic.List<string> ObjectsAnimation;
        public int DirectionToLookAfter;
        public float Time;
        public bool PlayWithoutAudio;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionCheckSkinAndPlayAnimation();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.BuildingName = BuildingName;
            action.Skins = Skins;
            action.Animation = Animation;
            action.Objects = ObjectsAnimation;
            action.DirectionToLookAfter = DirectionToLookAfter;
            action.Time = Time;
            action.PlayWithoutAudio = PlayWithoutAudio;
            return action;
        }
    } 
}
