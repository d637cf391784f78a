/*
 * Casts a ray from the camera through the screen point and sends the event with the first collider
 * it hits.
 */
using UnityEngine;

namespace GameFramework.Processing
{
    public class GameInput3D : GameInput
    {
        protected override void Raycast(Vector2 screenPoint, EventType e, int id)
        {
            Ray ray = camera.ScreenPointToRay(screenPoint);
            // On a miss, hit keeps its default value, so the event carries a null transform.
            Physics.Raycast(ray, out RaycastHit hit);

            SendEvent(e, new DataInputHit(id, screenPoint, camera.ScreenToWorldPoint(screenPoint), hit.point, hit.transform));
        }
    }
}
