/*
 * Keeps the player's machines in two ordered serialized lists, one for machines in play and one
 * for machines stored in the garage. It offers index-based access, adding, removing, swapping and
 * moving between the two lists. Only the two swap methods that change the in-game list ask the
 * character behaviour to refresh its machine data. The add, remove, move and garage-only swap
 * methods change the lists without that refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameFramework.Attributes;
using GameFramework;
using Extentions;

namespace Sources
{
    [Serializable]
    public class Garage : ICreateOnRequest
    {
        [SerializeField] List<GarageMachineData> machinesInGame = new List<GarageMachineData>();
        [SerializeField] List<GarageMachineData> machinesInGarage = new List<GarageMachineData>();

        public int GetCountMachinesInGame() {
            return machinesInGame.Count;
        }

        public int GetCountMachinesInGarage() {
            return machinesInGarage.Count;
        }

        /// <summary>
        /// Indexes straight into the list, so an index outside 0..count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public GarageMachineData GetDataMachineInGameOfIndex(int indexSlot) {
            return machinesInGame[indexSlot];
        }

        public GarageMachineData GetDataMachineInGarageOfIndex(int indexSlot) {
            return machinesInGarage[indexSlot];
        }

        public void AddMachineToGarage(GarageMachineData machine) {
            machinesInGarage.Add(machine);
        }

        public void AddMachineToGame(GarageMachineData machine) {
            machinesInGame.Add(machine);
        }

        /// <summary>
        /// List.Remove deletes the first element equal to the argument and does nothing if none is
        /// found.
        /// </summary>
        public void RemoveMachineInGarage(GarageMachineData machine) {
            machinesInGarage.Remove(machine);
        }

        public void RemoveMachineInGame(GarageMachineData machine) {
            machinesInGame.Remove(machine);
        }

        /// <summary>
        /// Exchanges the items at the two slots across the lists, so both counts stay the same; an
        /// invalid index throws on the reads before anything is written.
        /// </summary>
        public void SwapMachinesInTypeSlots(int indexGarageMachine, int indexGameMachine) {
            var tmpMachineGarage = machinesInGarage[indexGarageMachine];
            var tmpMachineGame = machinesInGame[indexGameMachine];
            machinesInGarage[indexGarageMachine] = tmpMachineGame;
            machinesInGame[indexGameMachine] = tmpMachineGarage;
            Game.Gameplay.GetCharacterBehaviour().UpdatePlayerMachineData();
        }

        public void SwapTwoMachinesInGame(int indexOne, int indexTwo) {
            machinesInGame.SwitchPlaces(indexOne, indexTwo);
            Game.Gameplay.GetCharacterBehaviour().UpdatePlayerMachineData();
        }

        public void SwapTwoMachinesInGarage(int indexOne, int indexTwo) {
            machinesInGarage.SwitchPlaces(indexOne, indexTwo);
        }

        /// <summary>
        /// Appends to the end of the in-game list and removes from the garage by value, so later
        /// garage indexes shift down by one.
        /// </summary>
        public void MoveMachineGarageToGame(int indexGarageMachine) {
            var targetMachine = machinesInGarage[indexGarageMachine];
            machinesInGame.Add(targetMachine);
            machinesInGarage.Remove(targetMachine);
        }

        public void MoveGameMachineToGarage(int indexGameMachine) {
            var targetMachine = machinesInGame[indexGameMachine];
            machinesInGarage.Add(targetMachine);
            machinesInGame.Remove(targetMachine);
        }
    }
}
