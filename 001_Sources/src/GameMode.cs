/*
 * Run mode; multiplayer deals four bots, singleplayer offers a revive.
 */
namespace Sources
{
    public enum GameMode
    {
        SINGLEPLAYER = 0,
        MULTIPLAYER = 1,
    }
}
