/*
 * Quest pack for one numbered day of a Chapter. Chapter.ReadXml assigns Id and ParentChapter after
 * parsing, and the day reports its number as its text id.
 */
using System.Xml;

namespace Assets.Scripts.Quests
{
    public class Day : BaseQuestPack
    {
        
        public int Id;

        public Chapter ParentChapter;

        public Day()
        {
        }

        public override void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            // The day element has no wrapping quests element, so quests are read straight from its
            // subtree.
            ReadQuests(reader);
        }


        public override string GetTextId()
        {
            return Id.ToString();
        }

        public override void ReadQuests(XmlReader reader)
        {
            // Each quest element is read from its own subtree and linked to this day.
            while (reader.ReadToFollowing("quest"))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    var quest = Quest.ReadXml(reader.ReadSubtree(), this);
                    if (quest != null)
                        AddQuest(quest);
                }
            }
        }
    }
}
