namespace Sources
{
    /// <summary>
    /// One row of the match table: a bot or the player, with the money earned in the match.
    /// </summary>
    public class MultiplayerPlayerData
    {
        public string NamePlayer;
        public int MoneyEarned;
    }
}
