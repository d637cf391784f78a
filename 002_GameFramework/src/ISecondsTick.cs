/*
 * Tickable contract that receives a seconds value on each call.
 */
namespace GameFramework {
    public interface ISecondsTick : ITickable {
        void OnSecondsTick(float seconds);
    }
}
