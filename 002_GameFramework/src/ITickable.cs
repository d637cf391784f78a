namespace GameFramework {
    /// <summary>
    /// Common base of the tick hooks; Ticks keeps any of them and calls the hooks each one has.
    /// </summary>
    public interface ITickable {
    }
}
