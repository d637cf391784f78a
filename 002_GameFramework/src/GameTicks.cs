using System;
using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// Objects that get the tick hooks they implement, in the order added. Each pass runs over a
    /// snapshot, so adding or removing during a tick is safe; an object removed in a pass is not
    /// called later in it.
    /// </summary>
    public sealed class GameTicks
    {
        private readonly List<ITickable> _items = new List<ITickable>();

        public void Add(ITickable item)
        {
            if (!_items.Contains(item))
                _items.Add(item);
        }

        public void Remove(ITickable item)
        {
            _items.Remove(item);
        }

        internal void OnTick(float dt) => Each<ITick>(t => t.OnTick(dt));
        internal void OnLateTick() => Each<ILateTick>(t => t.OnLateTick());
        internal void OnFixedTick() => Each<IFixedTick>(t => t.OnFixedTick());
        internal void OnEndTick() => Each<IEndTick>(t => t.OnEndTick());
        internal void OnSecondsTick(float seconds) => Each<ISecondsTick>(t => t.OnSecondsTick(seconds));

        private void Each<I>(Action<I> call) where I : class
        {
            foreach (var item in _items.ToArray())
            {
                if (item is I hook && _items.Contains(item))
                    call(hook);
            }
        }
    }
}
