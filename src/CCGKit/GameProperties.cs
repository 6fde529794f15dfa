using System.Collections.Generic;

namespace CCGKit
{
    /// <summary>
    /// Serves as a container for game properties.
    /// </summary>
    public class GameProperties
    {
        /// <summary>
        /// The duration of each turn in seconds.
        /// </summary>
        public int turnDuration;

        /// <summary>
        /// The minimum size each player's deck should have at the start of the game.
        /// </summary>
        public int minDeckSize;

        /// <summary>
        /// The maximum size each player's deck shoudl have at the start of the game.
        /// </summary>
        public int maxDeckSize;

        /// <summary>
        /// Each activity pairs a name with an AfterPlayerLevel value.
        /// </summary>
        public List<GameActivity> gameActivities;
    }

    /// <summary>
    /// One entry in the gameActivities list of GameProperties.
    /// </summary>
    public class GameActivity
    {
        public string ActivityName { get; set; }
        public int AfterPlayerLevel { get; set; }
    }
}
