namespace GameFramework.RemoteService
{
    /// <summary>
    /// Module of a DataService asset; it sends nothing by itself.
    /// </summary>
    public class GameRemoteService
    {
    }
}
