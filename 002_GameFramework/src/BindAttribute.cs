using System;

namespace GameFramework {
    /// <summary>
    /// Fills a field of a MonoBehaviour when it is added to the core; Children takes
    /// GetComponentInChildren of the field's type, inactive children included.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class BindAttribute : Attribute {
        public enum BindType {
            Children
        }

        public readonly BindType Type;

        public BindAttribute(BindType type) {
            Type = type;
        }
    }
}
