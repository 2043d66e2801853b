/*
 * Journal node of type unlockanimalareajournal; GetAction builds an ActionUnlockAnimalAreaJournal
 * from an area id, a reward value and a soft currency type.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Journal")]
    public class UnlockAnimalAreaJournalNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "unlockanimalareajournal"; }
            protected set { }
        }

        [XmlElement("areaid")]
        public string areaId;

        /// <summary>
        /// An int reward that defaults to 0 when its element is missing.
        /// </summary>
        [XmlElement("rewardvalue")]
        public int rewardValue;

        /// <summary>
        /// Parsed from the SoftCurrencyType member name written in the XML.
        /// </summary>
        [XmlElement("currencytype")]
        public SoftCurrencyType currencyType;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionUnlockAnimalAreaJournal();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.areaId = areaId;
            action.rewardValue = rewardValue;
            action.currencyType = currencyType;
            return action;
        }
    }
}
