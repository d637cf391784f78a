using UnityEngine;

namespace Sources
{
    /// <summary>
    /// A configured machine, found by its receiving level (the player level that gives it).
    /// </summary>
    [CreateAssetMenu(fileName = "MachineDataConfig", menuName = "Scriptable/MachineDataConfig")]
    public class MachineDataConfig : ScriptableObject
    {
        [SerializeField] int ReceivingLevel = 1;
        [SerializeField] int Profit = 10;
        [SerializeField] Sprite MachineSprite;
        [SerializeField] GameObject MachinePrefab;
        /// <summary>
        /// Scales the drift torque: above 1 the machine turns harder.
        /// </summary>
        [SerializeField] float DriftMachineAffect = 1.0f;

        public int GetReceivingLevel() {
            return ReceivingLevel;
        }

        public int GetProfit() {
            return Profit;
        }

        public Sprite GetSprite() {
            return MachineSprite;
        }

        public GameObject GetPrefab() {
            return MachinePrefab;
        }

        public float GetDriftMachineAffect() {
            return DriftMachineAffect;
        }
    }
}
