/*
 * Analytics module contract for logging named events and screen visits, each optionally with a
 * parameter dictionary.
 */
using System.Collections.Generic;

namespace GameFramework {
    public interface IAnalitics : IGameModule, IGlobal {
        void Event(string @event);
        void Event(string @event, Dictionary<string, object> @params);
        void ScreenVisit(string screen);
        void ScreenVisit(string screen, Dictionary<string, object> @params);
    }
}
