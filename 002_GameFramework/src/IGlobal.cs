namespace GameFramework {
    /// <summary>
    /// Marks an object that lives for the whole scene: modules and processings.
    /// </summary>
    public interface IGlobal {
    }
}
