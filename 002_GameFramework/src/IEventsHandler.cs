/*
 * Contract for copying this handler's event subscriptions onto another game module.
 */
namespace GameFramework {
    public interface IEventsHandler {
        void CloneEventsTo(IGameModule module);
    }
}
