using System.Collections;
using GameFramework;
using UnityEngine;

namespace Sources
{
    /// <summary>
    /// A clone of the machine's skidmark child (child 4). It keeps to the player's machine while
    /// following and is destroyed a few seconds after being left behind.
    /// </summary>
    public class SkidmarksDestoyerBehaviour : MonoBehaviour
    {
        [SerializeField] private float _destroyDelay = 3.0f;

        private bool _followOnCharacter = true;

        public void SetFollowOnCharacter(bool follow)
        {
            // Only the first release starts the countdown; later resets call this again.
            if (_followOnCharacter && !follow)
            {
                StartCoroutine(DestroyAfterDelay());
            }
            _followOnCharacter = follow;
        }

        private void LateUpdate()
        {
            if (!_followOnCharacter)
                return;

            CharacterBehaviour character = GameServiceLocator< DataOptions >.Get< CharacterBehaviour >();
            if (character == null || character.transform.childCount == 0)
                return;

            // Sits where the machine's own skidmark child is, or on the machine when it has none.
            Transform machine = character.transform.GetChild(0);
            Transform target = machine.childCount > 4 ? machine.GetChild(4) : machine;
            transform.position = target.position;
            transform.rotation = target.rotation;
        }

        private IEnumerator DestroyAfterDelay()
        {
            yield return new WaitForSeconds(_destroyDelay);
            Destroy(gameObject);
        }
    }
}
