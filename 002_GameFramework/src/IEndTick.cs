/*
 * Tickable contract with a per-frame end-of-tick callback and no arguments.
 */
namespace GameFramework {
    public interface IEndTick : ITickable {
        void OnEndTick();
    }
}
