/*
 * Factory base that creates a new GameObject named "TypeName_name" and adds component T to it.
 * Create puts the object under a "[SETUP]" root, found or created. CreateGlobal uses a "[CORE]"
 * root and marks it DontDestroyOnLoad only when it creates that root here.
 */
using UnityEngine;

namespace GameFramework.Common {
    public abstract class HandleBase<T> : MonoBehaviour where T : MonoBehaviour {
        public static T Create(string name) {
            var setup     = new GameObject(typeof(T).Name + "_" + name);
            var root      = GameObject.Find("[SETUP]");
            if (root == null) root = new GameObject("[SETUP]");
            setup.GetComponent<Transform>().SetParent(root.GetComponent<Transform>());
            return setup.AddComponent<T>();
        }

        public static T CreateGlobal(string name) {
            var setup     = new GameObject(typeof(T).Name + "_" + name);
            var root      = GameObject.Find("[CORE]");
            if (root == null) {
                root      = new GameObject("[CORE]");
                GameObject.DontDestroyOnLoad(root);
            }
            setup.GetComponent<Transform>().SetParent(root.GetComponent<Transform>());
            return setup.AddComponent<T>();
        }
    }
}
