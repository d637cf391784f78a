namespace GameFramework.Processing
{
    /// <summary>
    /// Base of the processings the scene creates: objects that keep framework data up to date.
    /// </summary>
    public abstract class ProcessingBase
    {
    }
}
