/*
 * Contract for objects that receive an OnInitialization call.
 */
namespace GameFramework {
    public interface IInitialize {
        void OnInitialization();
    }
}
