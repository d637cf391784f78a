/*
 * Tickable contract called with the frame's delta time.
 */
namespace GameFramework {
    public interface ITick : ITickable {
        void OnTick(float dt);
    }
}
