/*
 * Run state; PlayGame and ContinueGame set playing, WaitingGame sets waiting.
 */
namespace Sources
{
    public enum GameplayState
    {
        WAITING_GAME = 0,
        PLAYING_GAME = 1,
    }
}
