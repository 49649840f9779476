/*
 * Reads a chapter from XML as a sequence of days and keeps track of which day is current. Days are
 * numbered in document order. Update and RunZeroQuests are forwarded only to the current day.
 * NextDay either moves to the following day and auto-starts its quests, or hands control to
 * QuestSystem to move on to the next chapter.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Assets.Scripts.Quests
{
    public class Chapter
    {
        public string Id;
        public string Title;
        public Dictionary<int, Day> Days;
        /// <summary>
        /// A value of 0 means there is no current day, and GetCurrentDay then returns null. ReadXml
        /// sets it to 1 only when at least one day was read.
        /// </summary>
        public int CurrentDayId = 0;
        public int No = 0;
        public int LocationIndex = 0;

        public Chapter()
        {
            Days = new Dictionary<int, Day>();
        }

        public Day GetCurrentDay()
        {
            if (CurrentDayId == 0) return null;
            if (Days.ContainsKey(CurrentDayId))
            {
                return Days[CurrentDayId];
            }

            return null;
        }

        public static Chapter ReadXml(XmlReader reader)
        {
            var result = new Chapter();

            reader.MoveToContent();

            result.Id = reader.GetAttribute("id");
            result.LocationIndex = Convert.ToInt32(reader.GetAttribute("locationindex"));
            
            // Day ids come from this counter, not from the XML. Only days that parsed to non-null
            // are counted, so ids run 1..n with no gaps, and NextDay can step by +1.
            int id = 1;
            
            while (reader.ReadToFollowing("day"))
            {
                if (reader.NodeType != XmlNodeType.Element) continue;

                // ReadSubtree limits Day.ReadXml to this day element. Without it, the quest search
                // inside Day.ReadXml would run on into the quests of later days.
                var day = Day.ReadXml(reader.ReadSubtree());

                if (day != null)
                {
                    day.Id = id;

                    day.ParentChapter = result;

                    result.Days.Add(id, day);
                   
                    id++;
                }
            }

            if (result.Days.Count > 0)
            {
                result.CurrentDayId = 1; 
            }

            return result;
        }

        public void RunZeroQuests()
        {
            var day = GetCurrentDay();

            if (day == null) return;

            day.RunZeroQuests();
        }

        public void Update()
        {
            var day = GetCurrentDay();

            if (day == null) return;

            day.Update();
        }

        public void NextDay()
        {
            if (Days.ContainsKey(CurrentDayId + 1))
            {
                CurrentDayId++;
                RunZeroQuests();
            }
            else
            {
                // With days 1..3 and CurrentDayId 3, there is no day 4, so the chapter stays on
                // day 3 and the quest system advances instead.
                QuestSystem.Instance.NextChapter();
            }
        }
    }
}
