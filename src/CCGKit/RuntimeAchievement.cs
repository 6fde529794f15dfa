/*
 * Builds a display-ready achievement from two sources. Static data comes from
 * Player.Instance.config.AchievmentsFullList, in the current localisation, and per-player progress
 * comes either from parsed string server fields or from a config entry plus a progress count.
 */
using System;
using System.Collections.Generic;

namespace CCGKit
{
    public class RuntimeAchievement
    {
        public int ID;
        public string Name;
        public string Description;
        public string GraphicPartName;
        public string Type;
        public int Level;
        public string Mark;
        public int AdditionIntData;
        public int Needed;
        public int Progress;
        public bool Collected;
        public List<ResourceStringData> Rewards;

        public RuntimeAchievement(AchievementStrings data)
        {
            ID = Int32.Parse(data.id);
            // Looks the entry up by parsed ID. If no entry matches, config is null and the next
            // line throws NullReferenceException.
            var config = Player.Instance.config.AchievmentsFullList.Find(x => x.ID == ID);
            
            string loc = Player.Instance.config.Localisation;
            Name = config.Name[loc];
            Description = config.Description[loc];
            GraphicPartName = config.GraphicPartName;
            Type = config.Type;
            Level = config.Level;
            Mark = data.mark;
            Needed = config.Count;
            Progress = Int32.Parse(data.progress);
            Rewards = data.Rewards;
            Collected = bool.Parse(data.obtained);
        }
        
        public RuntimeAchievement(AchievementData data, int progress = 0)
        {
            var config = Player.Instance.config.AchievmentsFullList.Find(x => x == data);
            
            string loc = Player.Instance.config.Localisation;
            ID = config.ID;
            Name = config.Name[loc];
            Description = config.Description[loc];
            GraphicPartName = config.GraphicPartName;
            Type = config.Type;
            Level = config.Level;
            Mark = config.Mark;
            Needed = config.Count;
            Progress = progress;
            Rewards = config.Rewards;
            // Collected is set only when progress exceeds Needed. With Needed 10, progress 10
            // leaves it false and progress 11 sets it.
            if (Progress > Needed)
            {
                Collected = true;
            }
        }
        
    }
}
