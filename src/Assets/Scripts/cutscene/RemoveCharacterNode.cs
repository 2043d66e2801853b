/*
 * Character node of type removecharacter whose GetAction builds an ActionRemoveCharacter carrying
 * the name and the inherited DoNotWaitForFinish flag.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Character")]
    public class RemoveCharacterNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "removecharacter"; }
            protected set { }
        }

        /// <summary>
        /// Read from charactername, not from the character element that the other character nodes
        /// use.
        /// </summary>
        [XmlElement("charactername")]
        public string characterName;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionRemoveCharacter();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.characterName = characterName;
            return action;
        }
    }
}
