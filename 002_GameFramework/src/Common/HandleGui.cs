/*
 * Forwards Unity's OnGUI calls to a replaceable callback. A null callback becomes a no-op, so
 * OnGUI never checks for null.
 */
using System;
using UnityEngine;
namespace GameFramework.Common {
    public class HandleGui : HandleBase<HandleGui> {
        private Action _onGUI = () => { };
        public void SetCallback(Action onGUI) {
            _onGUI = onGUI;
            if (_onGUI == null) _onGUI = () => { };
        }
        private void OnGUI() {
            _onGUI();
        }
    }
}
