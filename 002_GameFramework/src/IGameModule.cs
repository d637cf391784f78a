/*
 * Base module contract; ServiceInterface names the type under which the module is registered.
 */
using System;

namespace GameFramework {
    public interface IGameModule : IGlobal {
        Type ServiceInterface { get; }
    }
}
