using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// One pointer event: id is the touch's fingerId or -1 for the mouse; Point and Transform are
    /// zero and null when nothing was hit.
    /// </summary>
    public class DataInputHit
    {
        public readonly int Id;
        public readonly Vector2 ScreenPoint;
        public readonly Vector3 WorldPoint;
        public readonly Vector3 Point;
        public readonly Transform Transform;

        public DataInputHit(int id, Vector2 screenPoint, Vector3 worldPoint, Vector3 point, Transform transform)
        {
            Id = id;
            ScreenPoint = screenPoint;
            WorldPoint = worldPoint;
            Point = point;
            Transform = transform;
        }
    }
}
