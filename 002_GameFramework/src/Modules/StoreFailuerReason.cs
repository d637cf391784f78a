namespace GameFramework.Modules {
    /// <summary>
    /// Why a purchase failed; canceled is true only when the player cancelled it.
    /// </summary>
    public class StoreFailuerReason {
        public bool canceled;
    }
}
