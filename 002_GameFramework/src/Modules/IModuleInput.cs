/*
 * Input module contract raising pointer down, up and move events with hit data.
 */
using System;

namespace GameFramework.Modules {
    public interface IModuleInput : IGameModule, IGlobal {
        event Action<DataInputHit> OnPointDown;
        event Action<DataInputHit> OnPointUp;
        event Action<DataInputHit> OnPointMove;
    }
}
