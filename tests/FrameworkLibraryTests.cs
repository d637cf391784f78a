/*
 * Checks the framework's library pieces one at a time: object pool reuse, ObscuredInt arithmetic
 * and comparison, CSV parsing into a keyed spreadsheet, Google Sheets URL parsing, and the
 * localization and sound services of a started GameScene, with the scene and log helpers taken
 * from FrameworkTests through the static import.
 */
using System.Linq;
using GameFramework;
using GameFramework.Common;
using GameFramework.Common.Google;
using GameFramework.Localization;
using GameFramework.Obscured;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.FrameworkTests;

namespace Tests
{
    /// <summary>
    /// The framework's library calls, and the localization fallbacks.
    /// </summary>
    public class FrameworkLibraryTests
    {
        [Fact]
        public void Pool_SpawnsUnspawnsAndReuses()
        {
            Host.Reset();
            var pool = new Pool("test");
            var prefab = new GameObject("car");

            var car = pool.Spawn(prefab, new Vector3(1, 2, 3));
            Assert.NotSame(prefab, car);
            Assert.True(car.activeSelf);
            Assert.Equal(new Vector3(1, 2, 3), car.transform.position);

            // Unspawning deactivates the car and gives it back to the pool, so the next Spawn
            // hands back the same object; the pool then has no free car, so the Spawn after that
            // must build a new one.
            pool.Unspawn(car);
            Assert.False(car.activeSelf);
            Assert.Same(car, pool.Spawn(prefab));
            Assert.NotSame(car, pool.Spawn(prefab));
        }

        [Fact]
        public void ObscuredInt_KeepsValue_CountsAndCompares()
        {
            // Each ++ and -- goes through the int conversions, so 41 + 1 - 1 - 1 leaves 40; the
            // three CompareTo calls cover the int, ObscuredInt and object overloads.
            ObscuredInt coins = 41;
            coins++;
            Assert.Equal(42, (int) coins);
            coins--;
            coins--;
            Assert.Equal(40, (int) coins);

            Assert.True(coins.CompareTo(41) < 0);
            Assert.True(coins.CompareTo((ObscuredInt) 39) > 0);
            Assert.Equal(0, coins.CompareTo((object) 40));
        }

        [Fact]
        public void CsvSpreadsheet_ReadsQuotedFields_LooksUpByKeys()
        {
            // The sheet mixes \r\n and \n line ends, a quoted comma, doubled quotes and a quoted
            // line break, and its last row has no Russian field, which reads back as an empty
            // string.
            var sheet = new Spreadsheet(new CsvReader(
                "key,en,ru\r\nhello,\"Hi, you\",\"Say \"\"hi\"\"\"\nlines,\"one\ntwo\",\nbye,Bye"));

            Assert.Equal("Hi, you", sheet["en", "hello"]);
            Assert.Equal("Say \"hi\"", sheet["ru", "hello"]);
            Assert.Equal("one\ntwo", sheet["en", "lines"]);
            Assert.Equal("", sheet["ru", "bye"]);
            Assert.Equal("Bye", sheet[1, "bye"]);
            // Rows count the header as row 0 and the quoted two-line field as part of one row, so
            // hello, lines and bye are rows 1, 2 and 3.
            Assert.Equal(3, sheet.GetRowIndex("bye"));
        }

        [Fact]
        public void GoogleSpreadsheetUrl_ReadsTableAndGrid_BuildsExport()
        {
            var url = new GoogleSpreadsheetUrl("https://docs.google.com/spreadsheets/d/ABC123/edit#gid=42");

            Assert.Equal("ABC123", url.Table);
            Assert.Equal("42", url.Grid);
            Assert.StartsWith("https://docs.google.com/spreadsheets/d/ABC123/export?format=csv&gid=42&rand=", url.Export());
        }

        /// <summary>
        /// Under the key header, the iso and name rows hold each language's code and display name;
        /// only_en leaves its Russian cell empty for the fallback test.
        /// </summary>
        const string Table =
            "key,English,Russian\niso,en,ru\nname,English,Русский\n" +
            "hello,Hello,Привет\nscore,\"Score {0}, best {1}\",\"Счёт {0}, рекорд {1}\"\nonly_en,Only English,\n";

        static ILocalization LocalizedScene()
        {
            Scene(s => Resources.Register("Localization", new TextAsset(Table)));
            var localization = GameServiceLocator.Localization;
            localization.Set("en");
            return localization;
        }

        [Fact]
        public void Localization_GetsWithParameters_SetsLanguage_FindsKeys_UpdatesLocalize()
        {
            var localization = LocalizedScene();
            int changes = 0;
            // The handler is added after LocalizedScene's Set("en"), so only the switch to Russian
            // is counted.
            localization.OnLocalize += () => changes++;
            var label = new GameObject("label").AddComponent<Text>();
            label.gameObject.AddComponent<Localize>().key = "hello";
            Host.Frame();
            Assert.Equal("Hello", label.text);
            Assert.Equal("Score 3, best 7", localization.Get("score", 3, 7));

            Assert.Equal("ru", localization.Set(SystemLanguage.Russian).iso);

            Assert.Equal(1, changes);
            Assert.Equal("Привет", label.text);
            Assert.Equal("Счёт 3, рекорд 7", localization.Get("score", 3, 7));
            Assert.True(localization.Exists("hello"));
            Assert.False(localization.Exists("missing"));
            Assert.False(localization.Exists("iso")); // the iso and name rows are not keys
            Assert.Equal("hello", localization.FindKey("Привет"));
            Assert.Null(localization.FindKey("English"));
        }

        [Fact]
        public void Localization_FallsBackToEnglishThenKey()
        {
            var localization = LocalizedScene();
            localization.Set("ru");

            // With Russian set, an empty Russian cell falls back to the English text, and a key
            // found in no row comes back as the key itself.
            Assert.Equal("Only English", localization.Get("only_en"));
            Assert.Equal("missing", localization.Get("missing"));
        }

        [Fact]
        public void Sound_PlaysByNameDelayedAndMusic_MutedByOptions()
        {
            Scene();
            var sound = GameServiceLocator.Sound;
            var music = UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(source => source.loop);

            var early = Logged(() =>
            {
                // The horn is requested with a 0.5 s delay, so it has not played after 0.25 s but
                // has after a further 0.5 s.
                sound.Play("horn", 0.5f);
                Host.Run(0.25f);
            });
            Assert.DoesNotContain("Sound: horn", early);
            Assert.Contains("Sound: horn", Logged(() => Host.Run(0.5f)));

            sound.PlayMusic("theme");
            Assert.Equal("theme", music.clip.name);
            Assert.True(music.isPlaying);

            Options.SoundMute = true;
            Options.MusicMute = true;
            Host.Frame();
            Assert.Equal(0f, sound.Play("click"));
            Assert.True(music.mute);
        }
    }
}
