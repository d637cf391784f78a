/*
 * Serializable per-level settings read through getters: the PresentCar machine config, the number
 * of cars to park, and a character speed the inspector limits to 30–70, defaulting to 30.
 */
using System;
using UnityEngine;

namespace Sources
{
    [Serializable]
    public class LevelTask
    {
        [SerializeField] MachineDataConfig PresentCar;
        [SerializeField] int TargetParkedCars;
        [SerializeField] [Range(30.0f, 70.0f)] float CharacterSpeed = 30.0f;

        public MachineDataConfig GetPresentCar() {
            return PresentCar;
        }

        public int GetTargetParkedCars() {
            return TargetParkedCars;
        }

        public float GetCharacterSpeed() {
            return CharacterSpeed;
        }
    }
}
