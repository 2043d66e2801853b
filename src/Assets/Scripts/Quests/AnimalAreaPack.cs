/*
 * Loads a quest pack from XML: it takes the pack id from the root element, then reads the quest
 * elements inside each quests element. Each parsed quest is linked back to this pack and
 * registered through BaseQuestPack.AddQuest.
 */
using System.Xml;

namespace Assets.Scripts.Quests
{
    public class AnimalAreaPack : BaseQuestPack
    {
        public override void ReadQuests(XmlReader reader)
        {
            // ReadToFollowing walks the whole subtree it is given, so quest elements at any depth
            // below quests are picked up, each parsed from its own subtree reader.
            while (reader.ReadToFollowing("quest"))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    Quest quest = Quest.ReadXml(reader.ReadSubtree(), this);
                    if (quest != null)
                        AddQuest(quest);
                }
            }
        }

        public override void ReadXml(XmlReader reader)
        {
            // MoveToContent skips leading non-content nodes so the id is read from the root
            // element itself.
            reader.MoveToContent();
            Id = reader.GetAttribute("id");
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "quests":
                            var childReader = reader.ReadSubtree();
                            ReadQuests(childReader);
                            break;
                    }
                }
            };
        }
    }
}
