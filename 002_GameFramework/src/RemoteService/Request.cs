/*
 * Result code and error text for remote service requests.
 */
namespace GameFramework.RemoteService {
    public enum RequestResult {
        Ok,
        Error
    }

    public interface IRequestResult {
        RequestResult Code { get; }
        string Error { get; }
    }
}
