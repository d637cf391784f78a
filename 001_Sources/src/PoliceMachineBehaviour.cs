/*
 * Drives a police car toward a given player position and restarts the game once it stops there.
 * CallPoliceMachineToPlayer places it 55 units ahead of the player in one of three lanes, starts
 * the siren and registers it for ticks. Each tick then pushes it back toward the player, brakes it
 * by raising drag, and finally unregisters it.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Sources
{
    public class PoliceMachineBehaviour : MonoBehaviour, ITick
    {
        private enum MoveState
        {
            MOVING = 0,
            STOPPING = 1,
            STAND = 2,
        }

        private void Start()
        {
            GameServiceLocator< DataOptions >.Add(this);
        }

        public void CallPoliceMachineToPlayer(Vector3 playerPos)
        {
            _targetPos = playerPos;

            Vector3 spawnPoint = _targetPos;
            int randomSidePart = Random.Range(0, 3);

            spawnPoint.z += 55.0f;
            // Random.Range(0, 3) yields 0, 1 or 2, selecting one of the three lane offsets.
            spawnPoint.x = _variantOffsetPosX[randomSidePart];
            spawnPoint.y = 0.2f;

            transform.position = spawnPoint;

            _body = transform.GetComponent<Rigidbody>();
            _body.drag = 0.2f;
            _moveState = MoveState.MOVING;

            GameServiceLocator<DataOptions>.Sound.Play("police_siren");
            GameServiceLocator< DataOptions >.Ticks.Add(this);
        }

        private void MovePoliceToPlayer(float delta)
        {
            // The car is pushed toward -z by a force not scaled by delta while it is at least 30
            // units ahead of the target and still MOVING, and it switches to STOPPING once closer;
            // spawned at target +55, it accelerates until it crosses +30.
            if (transform.position.z >= _targetPos.z + 30.0f && _moveState == MoveState.MOVING)
            {
                _body.AddForce(Vector3.back * Game.Config.PoliceSpeed * 500.0f, ForceMode.Force);
            }
            else if (transform.position.z <= _targetPos.z + 40.0f)
            {
                _moveState = MoveState.STOPPING;
            }

            if (_moveState == MoveState.STOPPING)
            {
                // Drag grows by 8 per second, so one second of braking takes it from 0.2 to 8.2.
                _body.drag += delta * 8.0f;

                if (Mathf.Abs(_body.velocity.z) <= 0.2f)
                {
                    _moveState = MoveState.STAND;
                }
            }

            if (_moveState == MoveState.STAND)
            {
                // The restart and unregistering run in the same tick that STAND is reached.
                Game.Gameplay.RestartGame();
                GameServiceLocator< DataOptions >.Ticks.Remove(this);
            }
        }

        public void OnTick(float delta)
        {
            MovePoliceToPlayer(delta);
        }

        private float[] _variantOffsetPosX = new float[] {17.5f, 20.0f, 21.5f};

        private Vector3 _targetPos;
        private Rigidbody _body;
        private MoveState _moveState;
    }
}
