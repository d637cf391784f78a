/*
 * Inspector property attributes that carry a foldout group name. The Class and Everything variants
 * only pass the name to the base and add no data, so they differ from the base attribute by type
 * alone.
 */
using UnityEngine;

namespace GameFramework.Attributes {
    public class FoldoutGroupAttribute : PropertyAttribute {
        public string name;

        public FoldoutGroupAttribute(string name) {
            this.name = name;
        }
    }

    public class FoldoutGroupClassAttribute : FoldoutGroupAttribute {
        public FoldoutGroupClassAttribute(string name) : base(name) {
        }
    }

    public class FoldoutGroupEverythingAttribute : FoldoutGroupAttribute {
        public FoldoutGroupEverythingAttribute(string name) : base(name) {
        }
    }
}
