/*
 * Converts the screen point to world space and casts a 2D ray with zero direction to find the
 * collider under it.
 */
using UnityEngine;

namespace GameFramework.Processing
{
    public class GameInput2D : GameInput
    {
        protected override void Raycast(Vector2 screenPoint, EventType e, int id)
        {
            Vector3 cameraPosition = camera.ScreenToWorldPoint(screenPoint);
            RaycastHit2D hit = Physics2D.Raycast(cameraPosition, Vector2.zero, 1000f);

            // On a miss the hit is default, so transform is null.
            SendEvent(e, new DataInputHit(id, screenPoint, cameraPosition, hit.point, hit.transform));
        }
    }
}
