/*
 * Localization module contract. Set switches the active language by system language, key or
 * Language value. Get returns translations, optionally formatted with parameters or for a named
 * language. FindKey maps a translation back to its key. OnLocalize fires on change.
 */
using UnityEngine;

namespace GameFramework {
    public interface ILocalization : IGameModule, IGlobal {
        event OnLocalizeNotification OnLocalize;
        Language[] Languages { get; }
        Language   Language  { get; }
        Language   Set(SystemLanguage key);
        Language   Set(string         key);
        Language   Set(Language       lng);
        string     Get(string         key);
        string     Get(string         key, params object[] parameters);
        string     Get(string         lng, string key);
        bool       Exists(string      key);
        string     FindKey(string     translation);
    }
}
