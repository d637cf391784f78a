/*
 * Contract for objects that receive an OnAwake call.
 */
namespace GameFramework {
    public interface IAwake {
        void OnAwake();
    }
}
