namespace CCGKit
{
    /// <summary>
    /// Represents the state of a game and what's currently going on.
    /// </summary>
    public class GameState
    {
        /// <summary>
        /// The only member of the game state.
        /// </summary>
        public GameConfiguration config;
    }
}
