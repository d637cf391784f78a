using System;
using GameFramework.Common.Google;
using UnityEngine;

namespace GameFramework.Localization
{
    /// <summary>
    /// Table from Resources/Localization: row 0 has "key" and one SystemLanguage name per column,
    /// then the rows "iso" and "name", then one row per key from FirstKeyRow on. Starts in the
    /// language stored in the options, else in the system language when the table has it, else in
    /// English.
    /// </summary>
    public class GameModuleLocalization : ILocalization
    {
        private const string Fallback = "English";
        private const int FirstKeyRow = 3;

        private readonly Spreadsheet _table;

        public event OnLocalizeNotification OnLocalize;

        public Language[] Languages { get; }
        public Language Language { get; private set; }

        public Type ServiceInterface => typeof(ILocalization);

        public GameModuleLocalization()
        {
            _table = new Spreadsheet(new CsvReader(Resources.Load<TextAsset>("Localization").text));
            Languages = new Language[_table.columns.Length - 1];
            for (var i = 0; i < Languages.Length; i++)
            {
                Languages[i] = new Language
                {
                    key = _table.columns[i + 1],
                    iso = _table[i + 1, "iso"],
                    localizedName = _table[i + 1, "name"]
                };
            }

            var start = Find(GameServiceLocator<DataOptions>.Options.Language);
            if (start < 0)
                start = Find(Application.systemLanguage.ToString());
            if (start < 0)
                start = Find(Fallback);
            Language = Languages[start];
        }

        public Language Set(SystemLanguage key)
        {
            return Set(key.ToString());
        }

        /// <summary>
        /// Takes a language key or iso code; an unknown one keeps the current language.
        /// </summary>
        public Language Set(string key)
        {
            var index = Find(key);
            if (index >= 0)
            {
                Language = Languages[index];
                GameServiceLocator<DataOptions>.Options.Language = Language.key;
                GameServiceLocator<DataOptions>.Events.Send(OnLocalize);
            }
            return Language;
        }

        public Language Set(Language lng)
        {
            return Set(lng.key);
        }

        public string Get(string key)
        {
            return Get(Language.key, key);
        }

        public string Get(string key, params object[] parameters)
        {
            return string.Format(Get(key), parameters);
        }

        /// <summary>
        /// Falls back to English, then to the key itself.
        /// </summary>
        public string Get(string lng, string key)
        {
            var index = Find(lng);
            var value = index < 0 ? "" : _table[Languages[index].key, key];
            if (string.IsNullOrEmpty(value))
                value = _table[Fallback, key];
            return string.IsNullOrEmpty(value) ? key : value;
        }

        public bool Exists(string key)
        {
            return _table.GetRowIndex(key) >= FirstKeyRow;
        }

        /// <summary>
        /// The key whose text in any language equals the translation, or null.
        /// </summary>
        public string FindKey(string translation)
        {
            for (var r = FirstKeyRow; r < _table.rows.Length; r++)
            {
                for (var c = 1; c < _table.columns.Length; c++)
                {
                    if (_table[c, r] == translation)
                        return _table.rows[r];
                }
            }
            return null;
        }

        private int Find(string keyOrIso)
        {
            for (var i = 0; i < Languages.Length; i++)
            {
                if (string.Equals(Languages[i].key, keyOrIso, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(Languages[i].iso, keyOrIso, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
