/*
 * Turns Unity touch and left-mouse input into point events. OnTick polls every frame and maps
 * touch phases or mouse button state to Down, Up or Move. It hands each point to a subclass's
 * Raycast, which finds what lies under the point and calls SendEvent to raise the matching event
 * through the service locator. OnAwake must run first, because it caches the main camera that
 * Raycast uses and registers the instance for ticks.
 */
using System;
using GameFramework.Modules;
using UnityEngine;

namespace GameFramework.Processing
{
    public abstract class GameInput : IModuleInput, ITick, IAwake
    {
        public enum InputMode
        {
            Disable,
            Mode2D,
            Mode3D,
        }

        /**
         * Input Point Events
         */
        public event Action<DataInputHit> OnPointDown;
        public event Action<DataInputHit> OnPointUp;
        public event Action<DataInputHit> OnPointMove;

        protected enum EventType
        {
            Down,
            Move,
            Up,
        }
        
        /**
         * Camera associated with the game
         */
        protected Camera camera;

        /**
         * On every frame, it collects all input events
         * and triggers appropiated action for each one
         */
        public void OnTick(float dt)
        {
            // Each touch passes its fingerId as the point id, and a frame with any touch never
            // reaches the mouse checks.
            int touchCount = Input.touchCount;

            for (int i = 0; i < touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);

                if (touch.phase == TouchPhase.Began)
                    Raycast(touch.position, EventType.Down, touch.fingerId);

                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    Raycast(touch.position, EventType.Up, touch.fingerId);

                // Stationary touches also emit Move, so a finger held still raises a Move event
                // every frame.
                if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                    Raycast(touch.position, EventType.Move, touch.fingerId);
            }

            // Input touch has priority over mouse
            if (touchCount > 0) return;

            // Mouse points use id -1. GetMouseButton is also true on the press frame, so that
            // frame raises Down and then Move.
            if (Input.GetMouseButtonDown(0))
                Raycast(Input.mousePosition, EventType.Down, -1);

            if (Input.GetMouseButtonUp(0))
                Raycast(Input.mousePosition, EventType.Up, -1);

            if (Input.GetMouseButton(0))
                Raycast(Input.mousePosition, EventType.Move, -1);
        }

        /**
         * Input events Per point
         */
        protected abstract void Raycast(Vector2 screenPoint, EventType e, int id);

        /**
         * Sended by all implementations to trigger
         * events by point
         */
        protected void SendEvent(EventType e, DataInputHit hit)
        {
            switch (e)
            {
                case EventType.Down:
                    GameServiceLocator<DataOptions>.Events.Send(OnPointDown, hit);
                    break;
                case EventType.Up:
                    GameServiceLocator<DataOptions>.Events.Send(OnPointUp, hit);
                    break;
                case EventType.Move:
                    GameServiceLocator<DataOptions>.Events.Send(OnPointMove, hit);
                    break;
            }
        }

        /// <summary>
        /// Both subclasses report IModuleInput as their service interface.
        /// </summary>
        public Type ServiceInterface => typeof(IModuleInput);
        public void OnAwake()
        {
            camera = Camera.main;
            GameServiceLocator<DataOptions>.Ticks.Add(this);
        }
    }
}
