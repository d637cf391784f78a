/*
 * Trigger that stores which side of its block is free, as set by the generator, and passes it to
 * the CharacterBehaviour on the direct parent of a Player collider entering it; the car ignores it
 * mid-drift.
 */
using UnityEngine;

namespace Sources
{
    public class ParkingNextSideMessengerBehaviour : MonoBehaviour
    {
        public void SetSideParking(NextSideParkingSpace side)
        {
            _sideParkingSpace = side;
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                other.transform.parent.GetComponent<CharacterBehaviour>().SetSideParking(_sideParkingSpace);
            }
        }

        private NextSideParkingSpace _sideParkingSpace;
    }
}
