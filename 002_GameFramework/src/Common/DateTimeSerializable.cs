/*
 * Wraps a DateTime in a single long field that Unity can serialize, converting both ways through
 * implicit operators.
 */
using System;

namespace GameFramework.Common {
    [Serializable]
    public struct DateTimeSerializable {
        /// <summary>
        /// Windows file time, which counts 100-nanosecond ticks since 1601 UTC. ToFileTime converts
        /// local time to UTC, FromFileTime converts back, and ToFileTime throws for dates before
        /// 1601.
        /// </summary>
        public long value;
        public static implicit operator DateTime(DateTimeSerializable jdt) {
            return DateTime.FromFileTime(jdt.value);
        }

        public static implicit operator DateTimeSerializable(DateTime dt) {
            return new DateTimeSerializable {value = dt.ToFileTime()};
        }

        public override string ToString() {
            return DateTime.FromFileTime(value).ToString();
        }
    }
}
