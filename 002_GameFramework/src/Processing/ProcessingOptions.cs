/*
 * At the end of each tick, checks the shared DataOptions dirty flag and broadcasts a change
 * through the application.
 */
namespace GameFramework.Processing
{
    public class ProcessingOptions : ProcessingBase, IAwake, IEndTick
    {
        private DataOptions options;
        
        public ProcessingOptions()
        {
            options = GameServiceLocator<DataOptions>.Get<DataOptions>();
        }

        public void OnAwake()
        {
            GameServiceLocator<DataOptions>.Ticks.Add(this);
        }

        public void OnEndTick()
        {
            if (options.IsDirty)
            {
                // Cleared before firing, so a listener that marks the options dirty again is
                // notified on a later tick.
                options.IsDirty = false;
                GameServiceLocator<DataOptions>.Application.FireOnChangeOptions(options);
            }
        }
    }
}
