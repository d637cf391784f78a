namespace GameFramework {
    /// <summary>
    /// Get of a type marked with this creates it when the core has none (a DataSession is loaded
    /// from its save).
    /// </summary>
    public interface ICreateOnRequest {
    }
}
