using System;

namespace GameFramework
{
    /// <summary>
    /// Sends events on behalf of their owners; a handler with no subscribers is skipped.
    /// </summary>
    public sealed class GameEvents
    {
        public void Send<A>(Action<A> handler, A arg)
        {
            if (handler != null)
                handler(arg);
        }
    }
}
