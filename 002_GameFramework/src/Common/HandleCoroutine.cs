/*
 * An empty MonoBehaviour created through the HandleBase factories; it gives a scene object for
 * callers to use.
 */
using UnityEngine;
namespace GameFramework.Common {
    public class HandleCoroutine : HandleBase<HandleCoroutine> {
    }
}
