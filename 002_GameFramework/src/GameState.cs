/*
 * Plain data holder with public progress and lifecycle flags, plus a framework log level visible
 * only inside the assembly.
 */
namespace GameFramework
{
    using System;

    public sealed class GameState
    {
        internal LogLevel FrameworkLogLevel;

        public float Progress;
        public bool Created;
        public bool Initialized;
        public bool Ready;
        public bool Awakened;
        public bool Quitting;
    }
}
