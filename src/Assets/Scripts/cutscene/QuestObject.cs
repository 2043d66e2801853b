using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    // A cutscene: a named set of stages (each a list of action nodes), played by the ActionManager.
    [XmlRoot("cutscene")]
    [CreateAssetMenu(menuName = "Quests/QuestObject")]
    public class QuestObject : IdleObject
    {
        [XmlAttribute("name")]
        public string cutSceneName;
    }
}
