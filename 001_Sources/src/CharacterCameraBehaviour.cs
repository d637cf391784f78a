/*
 * Keeps a forward-only follow camera behind the player car and turns on the car's drift control
 * the first time the car reaches the follow line. OnAwake caches the start position and the car's
 * transform and registers for late ticks.
 */
using GameFramework;
using UnityEngine;

namespace Sources
{
    public class CharacterCameraBehaviour : MonoBehaviour, ILateTick, IAwake
    {
        private void Start()
        {
            GameServiceLocator< DataOptions >.Add(this);
        }

        public void OnAwake()
        {
            _initialPosition = transform.position;
            GameServiceLocator< DataOptions >.Ticks.Add(this);
            _target = GameServiceLocator< DataOptions >.Get< CharacterBehaviour >().transform;
        }

        public void RestartCharacterCamera()
        {
            // Places the camera 15 units ahead of its start and clears the visibility flag, so
            // control is granted again on the next crossing.
            transform.position = _initialPosition + new Vector3(0.0f, 0.0f, 15.0f);
            ResetMachineVisibleState();
        }

        public void ResetMachineVisibleState()
        {
            _machineVisibleInCamera = false;
        }

        public void OnLateTick()
        {
            if (!_target)
                return;

            // Camera follow for side parking

            if (_target.position.z >= (transform.position.z + _differenceTwoObjects + 14.0f))
            {
                if (!_machineVisibleInCamera)
                {
                    // Fires once per attempt; ResetCharacter clears the flag through
                    // ResetMachineVisibleState.
                    _machineVisibleInCamera = true;
                    GameServiceLocator< DataOptions >.Get< CharacterBehaviour >().EnableMachineControl();
                }

                // The camera only ever moves forward and keeps the car 14 units ahead once the car
                // passes that distance; with _differenceTwoObjects at 0 and the camera at z 0, the
                // car at z 15 pulls the camera to z 1.
                transform.position = new Vector3(transform.position.x, transform.position.y, _target.position.z - 14.0f);
            }
        }

        private Transform _target;

        private Vector3 _initialPosition;
        private float _differenceTwoObjects;

        private bool _machineVisibleInCamera;
    }
}
