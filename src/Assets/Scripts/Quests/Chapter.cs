/*
 * Holds one chapter of the quest flow as numbered days and tracks which day is current. ReadXml
 * builds a Day pack from each day element. RunZeroQuests and Update forward only to the current
 * day. NextDay is called by Quest.Complete for a NEXTDAY entry, and it moves to the following day
 * or asks QuestSystem for the next chapter.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using RanchoBlastAnalytics;

namespace Assets.Scripts.Quests
{
    public class Chapter
    {
        public string Id;

        public string Title;
        
        /// <summary>
        /// Keyed by 1-based day number assigned while reading, not by anything in the XML.
        /// </summary>
        public Dictionary<int,Day> Days;
        
        /// <summary>
        /// Zero means no current day; GetCurrentDay returns null for it.
        /// </summary>
        public int CurrentDayId;

        public int No;
        public int LocationIndex;


        public Chapter()
        {
            Days = new Dictionary<int, Day>();
        }

        public static Chapter ReadXml(XmlReader reader)
        {
            var chapter = new Chapter();

            reader.MoveToContent();

            chapter.Id = reader.GetAttribute("id");
            // Convert.ToInt32 returns 0 for a null string, so a missing locationindex attribute
            // gives index 0.
            chapter.LocationIndex = Convert.ToInt32(reader.GetAttribute("locationindex"));

            // Days are numbered in document order: three day elements become keys 1, 2 and 3.
            var dayNo = 1;
            
            while (reader.ReadToFollowing("day"))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    var day = BaseQuestPack.Create<Day>(reader.ReadSubtree());

                    if (day != null)
                    {
                        day.Id = dayNo;
                        day.ParentChapter = chapter;

                        chapter.Days.Add(dayNo, day);

                        dayNo++;
                    }
                }
            }
            
            // With no day elements CurrentDayId stays 0, and every day-based call then does
            // nothing.
            if (chapter.Days.Count > 0)
            {
                chapter.CurrentDayId = 1;
            }

            return chapter;
        }

        /// <summary>
        /// Returns null both for id 0 and for an id with no entry in Days, which is why callers
        /// check for null.
        /// </summary>
        public Day GetCurrentDay()
        {
            if (CurrentDayId == 0)
            {
                return null;
            }
            
            if (Days.ContainsKey(CurrentDayId))
            {
                return Days[CurrentDayId];
            }
            
            return null;
        }

        public void RunZeroQuests()
        {
            var day = GetCurrentDay();
            if (day == null)
            {
                return;
            }

            day.RunZeroQuests();
        }

        public void Update()
        {
            var day = GetCurrentDay();
            if (day == null)
            {
                return;
            }

            day.Update();
        }

        public void NextDay()
        {
            //ANALYTICS
            RanchoBlastAnalyticsController.Instance.LocationXdayXfinished(this.Id, this.CurrentDayId);
            
            // With days 1 to 3 and CurrentDayId 3, key 4 is missing, so control passes to
            // QuestSystem.NextChapter instead.
            if (Days.ContainsKey(CurrentDayId +1))
            {
                CurrentDayId++;
                // Starts the autostart quests of the new day immediately after switching.
                RunZeroQuests();
            }
            else
            {
                QuestSystem.Instance.NextChapter();
            }
        }
    }
}
