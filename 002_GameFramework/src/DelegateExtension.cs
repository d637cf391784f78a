/*
 * Fires a multicast delegate through its invocation list after removing duplicates.
 * RewardedChangeState needs its own overload because it is not an Action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework.Modules;

namespace GameFramework
{
    /// <summary>
    /// Invokes each distinct subscriber once, however often it subscribed; null does nothing.
    /// </summary>
    public static class DelegateExtension
    {
        public static void FireUnique(this Action handler)
        {
            foreach (Action call in Unique(handler))
                call();
        }

        public static void FireUnique<T>(this Action<T> handler, T arg)
        {
            foreach (Action<T> call in Unique(handler))
                call(arg);
        }

        public static void FireUnique(this RewardedChangeState handler, bool ready)
        {
            foreach (RewardedChangeState call in Unique(handler))
                call(ready);
        }

        private static IEnumerable<Delegate> Unique(Delegate handler)
        {
            // Delegates compare by target and method, so two subscriptions of one method on one
            // object count as one; Distinct keeps first-subscription order.
            return handler == null ? Enumerable.Empty<Delegate>() : handler.GetInvocationList().Distinct();
        }
    }
}
