/*
 * Turns any collision with a Player-tagged collider into a Crash call on the CharacterBehaviour
 * found on that collider or above it; Crash itself ignores repeats.
 */
using UnityEngine;

namespace Sources
{
    public class MachineCollisionBehaviour : MonoBehaviour
    {
        void OnCollisionEnter(Collision collision)
        {
            if (collision.collider.CompareTag("Player"))
            {
                if (collision.collider.GetComponentInParent<CharacterBehaviour>() != null)
                {
                    collision.collider.GetComponentInParent<CharacterBehaviour>().Crash();
                }
            }
        }
    }
}
