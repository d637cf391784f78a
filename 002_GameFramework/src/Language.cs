/*
 * Serializable language record: its key, display name and ISO code.
 */
using System;

namespace GameFramework {
    [Serializable]
    public struct Language {
        public string key;
        public string localizedName;
        public string iso;
    }
}
