using System.Collections.Generic;
using UnityEngine;

namespace GameFramework.Common {
    /// <summary>
    /// Object pool for prefab instances. Spawn reuses an inactive instance of the same prefab or
    /// instantiates one, then records which prefab it came from. Unspawn uses that record to return
    /// the instance, deactivated, under a hidden root. Dispose destroys that root and every pooled
    /// instance parented to it. Instances still spawned elsewhere are left alone.
    /// </summary>
    public class Pool : System.IDisposable {
        private readonly Dictionary<GameObject, List<GameObject>> _pooledObjects =
            new Dictionary<GameObject, List<GameObject>>();

        /// <summary>
        /// Maps each live spawned instance to its prefab; this is how Unspawn finds the right list.
        /// </summary>
        private readonly Dictionary<GameObject, GameObject> _spawnedObjects = new Dictionary<GameObject, GameObject>();

        private Transform _root;

        public Pool(string name) {
            _root = new GameObject("pool_root_" + name).transform;
        }


        /// <summary>
        /// These overloads fill in defaults: no parent, a zero local position, and the prefab's own
        /// rotation.
        /// </summary>
        public GameObject Spawn(GameObject prefab, Transform parent, Vector3 position) {
            return Spawn(prefab, parent, position, prefab.transform.rotation);
        }

        public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation) {
            return Spawn(prefab, null, position, rotation);
        }

        public GameObject Spawn(GameObject prefab, Transform parent) {
            return Spawn(prefab, parent, Vector3.zero, prefab.transform.rotation);
        }

        public GameObject Spawn(GameObject prefab, Vector3 position) {
            return Spawn(prefab, null, position, prefab.transform.rotation);
        }

        public GameObject Spawn(GameObject prefab) {
            return Spawn(prefab, null, Vector3.zero, prefab.transform.rotation);
        }

        public GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation) {
            List<GameObject> pooled;

            GameObject retval = null;
            // Pooled entries destroyed by other code compare equal to null in Unity and are
            // dropped here until a live one is found.
            if (_pooledObjects.TryGetValue(prefab, out pooled)) {
                while (retval == null && pooled.Count > 0) {
                    retval = pooled[0];
                    pooled.RemoveAt(0);
                }
            } else {
                // The first spawn of a prefab creates its list, so the private Unspawn can index
                // _pooledObjects[prefab] directly.
                _pooledObjects.Add(prefab, new List<GameObject>());
            }
            if (retval == null) retval = Object.Instantiate(prefab);
            var trans = retval.GetComponent<Transform>();
            // Position and rotation are set locally. With a null parent they become world values.
            trans.SetParent(parent);
            trans.localPosition = position;
            trans.localRotation = rotation;
            retval.SetActive(true);

            _spawnedObjects.Add(retval, prefab);
            return retval;
        }

        public void UnspawnAll() {
            // Iterates over a copy because Unspawn removes entries from _spawnedObjects, and
            // changing a dictionary during foreach throws.
            var temp = new Dictionary<GameObject, GameObject>(_spawnedObjects);
            foreach (var pair in temp) {
                Unspawn(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Objects this pool did not spawn are destroyed with a warning instead of being pooled.
        /// DestroyImmediate is used in the editor.
        /// </summary>
        public void Unspawn(GameObject obj) {
            GameObject prefab;
            if (_spawnedObjects.TryGetValue(obj, out prefab)) Unspawn(obj, prefab);
            else {
                Debug.LogWarning("[Pool] Destroy object: " + obj.name);
                if (Application.isEditor)
                    Object.DestroyImmediate(obj);
                else
                    Object.Destroy(obj);
            }
        }

        private void Unspawn(GameObject obj, GameObject prefab) {
            // While the game is quitting, nothing is returned to the pool and the object stays
            // recorded as spawned.
            if (GameServiceLocator<DataOptions>.State.Quitting) return;
            _pooledObjects[prefab].Add(obj);
            _spawnedObjects.Remove(obj);
            obj.transform.SetParent(_root);
            obj.SetActive(false);
        }

        public void Dispose() {
            if (Application.isEditor)
                Object.DestroyImmediate(_root.gameObject);
            else
                Object.Destroy(_root.gameObject);
        }
    }
}
