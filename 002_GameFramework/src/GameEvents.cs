using System;

namespace GameFramework
{
    /// <summary>
    /// Sends events on behalf of their owners; a handler with no subscribers is skipped.
    /// </summary>
    public sealed class GameEvents
    {
        public void Send(Action handler)
        {
            if (handler != null)
                handler();
        }

        public void Send(OnLocalizeNotification handler)
        {
            if (handler != null)
                handler();
        }

        public void Send<A>(Action<A> handler, A arg)
        {
            if (handler != null)
                handler(arg);
        }

        public void Send<A, B>(Action<A, B> handler, A a, B b)
        {
            if (handler != null)
                handler(a, b);
        }
    }
}
