/*
 * Refills the parking rows for a new attempt. Each ParkingBlock holds left and right spawn points,
 * and the messenger at the same list index tells the car which side of that block is free.
 * ReGenerateParking first returns whatever sits on each point to its pool, then for every block
 * picks one free slot and fills the other five points with random parked cars. Only the first
 * three points of each side are used, so each list needs at least three entries and the messenger
 * list needs at least as many entries as there are blocks.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Sources
{
    [System.Serializable]
    public class ParkingBlock
    {
        [Header("SpawnPoints")]
        public List<Transform> LeftSpawnPoints = new List<Transform>();

        public List<Transform> RightSpawnPoints = new List<Transform>();
    }

    public class ParkingGeneratorBehaviour : MonoBehaviour
    {
        private enum SideParking
        {
            LEFT = 0,
            RIGHT = 1,
        }

        private void Start()
        {
            GameServiceLocator< DataOptions >.Add(this);
        }

        public void ReGenerateParking()
        {
            ClearAllParking();
            SpawnRandomMachinesInSpawnPoints();
        }

        private void SpawnRandomMachinesInSpawnPoints()
        {
            for (int i = 0; i < ParkingBlocks.Count; i++)
            {
                SideParking mainSide = GetRandomSide();
                // One slot index from 0 to 2 is chosen per block and combined with the side; for
                // example, LEFT with 1 leaves the middle left point empty and fills the other
                // five.
                int mainSpawnChance = Random.Range(0, 3);

                for (int a = 0; a < 3; a++)
                {
                    Transform spawnTransform = ParkingBlocks[i].LeftSpawnPoints[a].transform;
                    if (mainSide == SideParking.LEFT && mainSpawnChance == a)
                    {
                        ParkingNextSideMessengerBehaviours[i].SetSideParking(NextSideParkingSpace.LEFT_SPACE);
                        // The notice on a reused empty space must be reset; otherwise, one that
                        // has already judged a stop stays silent.
                        Game.EmptyParkingSpaces.Spawn(Game.Config.LeftEmptyParking, spawnTransform)
                            .GetComponent<ParkingNoticeBehaviour>().ResetEvalutionState();
                        continue;
                    }

                    // Any duplicate prefab may be used here, unlike the player's duplicate, which
                    // is chosen by receiving level.
                    int randMachinePrefab = Random.Range(0, Game.Config.PlayerDublicateMachinesPrefabs.Count);
                    Game.ParkingMachines.Spawn(Game.Config.PlayerDublicateMachinesPrefabs[randMachinePrefab],
                        spawnTransform);
                }

                for (int a = 0; a < 3; a++)
                {
                    Transform spawnTransform = ParkingBlocks[i].RightSpawnPoints[a].transform;
                    if (mainSide == SideParking.RIGHT && mainSpawnChance == a)
                    {
                        ParkingNextSideMessengerBehaviours[i].SetSideParking(NextSideParkingSpace.RIGHT_SPACE);
                        Game.EmptyParkingSpaces.Spawn(Game.Config.RightEmptyParking, spawnTransform)
                            .GetComponent<ParkingNoticeBehaviour>().ResetEvalutionState();
                        continue;
                    }

                    int randMachinePrefab = Random.Range(0, Game.Config.PlayerDublicateMachinesPrefabs.Count);
                    Game.ParkingMachines.Spawn(Game.Config.PlayerDublicateMachinesPrefabs[randMachinePrefab],
                        spawnTransform);
                }
            }
        }

        private SideParking GetRandomSide()
        {
            // Random.Range(1, 100) gives 1 to 99: the 50 odd values pick LEFT and the 49 even ones
            // pick RIGHT.
            int randNumber = Random.Range(1, 100) % 2;

            if (randNumber == 1)
            {
                return SideParking.LEFT;
            }

            return SideParking.RIGHT;
        }

        /// <summary>
        /// Only the first child of each point is inspected, and it goes back to the pool that
        /// matches its tag; an object with any other tag is left in place.
        /// </summary>
        private void ClearAllParking()
        {
            for (int i = 0; i < ParkingBlocks.Count; i++)
            {
                GameObject child;
                for (int a = 0; a < 3; a++)
                {
                    if (ParkingBlocks[i].LeftSpawnPoints[a].transform.childCount > 0)
                    {
                        child = ParkingBlocks[i].LeftSpawnPoints[a].transform.GetChild(0).gameObject;

                        if (child.CompareTag(Game.Config.EmptyParkingTag))
                        {
                            Game.EmptyParkingSpaces.Unspawn(child);
                        }
                        else if (child.CompareTag(Game.Config.VehicleParkingTag))
                        {
                            Game.ParkingMachines.Unspawn(child);
                        }
                    }

                    if (ParkingBlocks[i].RightSpawnPoints[a].transform.childCount > 0)
                    {
                        child = ParkingBlocks[i].RightSpawnPoints[a].transform.GetChild(0).gameObject;

                        if (child.CompareTag(Game.Config.EmptyParkingTag))
                        {
                            Game.EmptyParkingSpaces.Unspawn(child);
                        }
                        else if (child.CompareTag(Game.Config.VehicleParkingTag))
                        {
                            Game.ParkingMachines.Unspawn(child);
                        }
                    }
                }
            }
        }

        private SideParking _sideParking;

        [Space(2.0f)] [Header("Parking Blocks")] [SerializeField]
        private List<ParkingBlock> ParkingBlocks = new List<ParkingBlock>();

        [Header("Parking Messengers")] [SerializeField]
        private List<ParkingNextSideMessengerBehaviour> ParkingNextSideMessengerBehaviours =
            new List<ParkingNextSideMessengerBehaviour>();
    }
}
