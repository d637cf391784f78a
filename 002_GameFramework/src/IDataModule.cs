/*
 * Contract for data objects that set themselves up through Instantiate.
 */
namespace GameFramework {
    public interface IDataModule {
        void Instantiate();
    }
}
