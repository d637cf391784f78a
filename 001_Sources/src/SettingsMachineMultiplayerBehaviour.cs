using UnityEngine;

namespace Sources
{
    /// <summary>
    /// On a parked copy of the player's machine in multiplayer: a translucent copy (a failed park)
    /// does not crash the player who touches it.
    /// </summary>
    public class SettingsMachineMultiplayerBehaviour : MonoBehaviour
    {
        public void SetBehaviourSettings(bool transcluent)
        {
            foreach (MachineCollisionBehaviour collision in GetComponentsInChildren<MachineCollisionBehaviour>(true))
            {
                collision.enabled = !transcluent;
            }
            // Collision messages reach disabled scripts too, so the copy's colliders go off as well.
            foreach (Collider machineCollider in GetComponentsInChildren<Collider>(true))
            {
                machineCollider.enabled = !transcluent;
            }
        }

        /// <summary>
        /// Back in the parking pool the copy may be spawned again as a solid parked car.
        /// </summary>
        private void OnDisable()
        {
            SetBehaviourSettings(false);
        }
    }
}
