/*
 * Contract exposing a store's market name and URL.
 */
namespace GameFramework {
    public interface IStoreLinks {
        string Market  { get; }
        string Url     { get; }
    }
}
