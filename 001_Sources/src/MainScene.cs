/*
 * Asks the service locator for Gameplay and Session during scene Setup, so both exist once setup
 * finishes.
 */
using GameFramework;
using GameFramework.Core;

namespace Sources
{
    public class MainScene : GameScene
    {
        protected override void Setup()
        {
            // The return values are discarded. Each call is made only so that the locator creates
            // or fetches the service.
            Game.Get<Gameplay>();
            Game.Get<Session>();
        }
    }
}
