/*
 * Returns a money effect to its pool; the component sits on a child, so the parent object is
 * unspawned.
 */
using UnityEngine;

namespace Sources
{
    public class MoneyAwardEffectBehaviour : MonoBehaviour
    {
        public void DestroyThisInstanceEffect()
        {
            Game.MoneyAwardingPrefabs.Unspawn(transform.parent.gameObject);
        }
    }
}
