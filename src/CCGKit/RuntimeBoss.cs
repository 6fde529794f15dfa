/*
 * Display model of a boss built from BossData. It holds the localised name, graphic, attack,
 * health, availability and rewards converted to RuntimeResource objects, plus its own countdown
 * timer.
 */
using System.Collections.Generic;

namespace CCGKit
{
    public class RuntimeBoss
    {
        public string Name;
        public int ID;
        public RuntimeTimer Timer;
        
        public string GraphicPartName;
        public string GraphicPartNamePath;
        public string BackImage;
        public int Attack;
        public int Health;
        public bool Available;
        public List<RuntimeResource> Reward = new List<RuntimeResource>();
        public RuntimeBoss(BossData data)
        {
            Name = data.Name[Player.Instance.config.Localisation];
            GraphicPartName = data.GraphicPartName;
            ID = data.ID;
            // Timer id is "Boss timer " followed by the ID, for example "Boss timer 3". The timer
            // is created directly and not added to Player.Timers.
            Timer = new RuntimeTimer(data.RemainingTime, $"Boss timer {ID}");
            Attack = data.Attack;
            Health = data.Health;
            foreach (var resourceData in data.Reward)
            {
                Reward.Add(new RuntimeResource(resourceData));
            }
            Available = data.Available;
        }
    }
}
