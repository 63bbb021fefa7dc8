/*
 * Tests the localisation table: locale choice with fallback, string lookup, editing of keys and
 * groups, and a save and load round trip. The first two tests run inside WithTables and look
 * strings up through LocaManager's static members. The editing tests instead work on
 * ILocaManager.Instance() through the editor from GetEditor. Each of them starts from
 * InitNewLocaTable, so earlier contents do not carry in.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using GarvoMex;
using UnityEngine;
using Xunit;

namespace Petworld.Tests
{
    public class LocaTests
    {
        // a Resources folder of the test's own with xml/loca_<locale> for each table given, then the global LocaManager woken on it
        private static void WithTables(Action _test, params string[] _localeAndText)
        {
            string res = Run.NewData();
            Directory.CreateDirectory(Path.Combine(res, "xml"));
            // _localeAndText holds pairs, a locale and then its HELLO text, hence the step of two.
            // Every table also gets FONT, TWO with a %BREAK% marker, and a Shop group with BUY, so
            // all tables share the same keys.
            for (int i = 0; i < _localeAndText.Length; i += 2)
            {
                File.WriteAllText(Path.Combine(res, "xml", "loca_" + _localeAndText[i] + ".xml"),
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?><language id=\"" + _localeAndText[i] + "\"><Default><FONT>std</FONT><HELLO>"
                    + _localeAndText[i + 1] + "</HELLO><TWO>one%BREAK%two</TWO></Default><Shop><BUY>Buy</BUY></Shop></language>");
            }
            Player.resourcesPath = res;
            try
            {
                Player.echo = false;
                Player.Reset(Run.NewData());
                // Adding the component is what loads the tables, so resourcesPath has to be set
                // before this line.
                new GameObject("LocaManager").AddComponent<LocaManager>();
                _test();
            }
            finally
            {
                // Clearing resourcesPath in finally stops later tests from loading these tables,
                // even when an assertion failed.
                Player.resourcesPath = null;
            }
        }

        [Fact]
        public void SetLocaleFallsBackFromRegionToLanguageToEnglish()
        {
            WithTables(() =>
            {
                // the editor's locale first
                Assert.Equal("en", LocaManager.activeLocale);
                Assert.Equal("Hello", LocaManager.GetString("HELLO"));

                // de-at has no table, so the region is dropped and de is used. The log keeps the
                // locale that was requested.
                LocaManager.SetLocale("de-at");
                Assert.Equal("de", LocaManager.activeLocale);
                Assert.Equal("Hallo", LocaManager.GetString("HELLO"));
                Assert.True(Run.Logged("SetLocale: de (requested locale was: de-at)"));

                // fr-ch falls back to fr, and with no fr table either, fr falls back to en. Both
                // steps are logged in turn.
                LocaManager.SetLocale("fr-ch");
                Assert.True(Run.Logged("GetFallbackLanguage(fr-ch): fr"));
                Assert.True(Run.Logged("GetFallbackLanguage(fr): en"));
                Assert.Equal("en", LocaManager.activeLocale);
                Assert.Equal("Hello", LocaManager.GetString("HELLO"));

                // a device that reports no locale gets English
                LocaManager.SetLocale("de");
                // Setting de first makes the switch back to en observable. An empty locale then
                // lands on en.
                LocaManager.SetLocale(string.Empty);
                Assert.Equal("en", LocaManager.activeLocale);
                Assert.Equal("Hello", LocaManager.GetString("HELLO"));
            }, "de", "Hallo", "en", "Hello");
        }

        [Fact]
        public void GetStringAnswersErrorUnknownAndBreaks()
        {
            WithTables(() =>
            {
                // Empty and null ids both answer ERROR and log the empty-id message.
                Assert.Equal("ERROR", LocaManager.GetString(""));
                Assert.Equal("ERROR", LocaManager.GetString(null));
                Assert.True(Run.Logged("empty loca id"));

                // An id without a group is looked up in Default, and the unknown answer names the
                // group and key it searched, so Shop.NOPE keeps Shop.
                Assert.Equal("UNKNOWN_LOCA_Default.NOPE", LocaManager.GetString("NOPE"));
                Assert.Equal("UNKNOWN_LOCA_Shop.NOPE", LocaManager.GetString("Shop.NOPE"));
                Assert.False(LocaManager.Exists("NOPE"));

                Assert.True(LocaManager.Exists("TWO"));
                // %BREAK% in the stored text comes back as a newline.
                Assert.Equal("one\ntwo", LocaManager.GetString("TWO"));
                Assert.Equal("Buy", LocaManager.GetString("Shop.BUY"));
            }, "en", "Hello");
        }

        [Fact]
        public void SetAddsChangesAndRemovesKeysAndGroups()
        {
            // These tests use the shared instance directly. InitNewLocaTable empties it and sets
            // the locale.
            ILocaManager table = ILocaManager.Instance();
            ILocaEdit edit = ILocaManager.GetEditor();
            edit.InitNewLocaTable("en");

            // Keys are written group.key. The first Set into Menu creates that group, and both
            // keys count as entries.
            Assert.True(edit.Set("Menu.PLAY", "Play"));
            Assert.True(edit.Set("Menu.SHOP", "Shop"));
            Assert.Equal(new[] { "Menu" }, edit.GetLocaGroupNames());
            Assert.Equal(2, table.NumEntries);

            Assert.True(edit.Set("Menu.PLAY", "Go"));
            Assert.Equal("Go", table["Menu.PLAY"]);

            // An empty value removes the key instead of storing an empty string: the lookup
            // answers null and only PLAY remains.
            Assert.True(edit.Set("Menu.SHOP", ""));
            Assert.Null(table["Menu.SHOP"]);
            Assert.Equal(new[] { "PLAY" }, edit.GetLocaIDs("Menu"));

            // An empty key part with a null value removes the whole group and every entry in it.
            Assert.True(edit.Set("Menu.", null));
            Assert.Empty(edit.GetLocaGroupNames());
            Assert.Null(table["Menu.PLAY"]);
            Assert.Equal(0, table.NumEntries);

            // an empty value makes no new group
            Assert.False(edit.Set("Other.KEY", ""));
            Assert.Null(edit.GetLocaIDs("Other"));
        }

        [Fact]
        public void SavedTableLoadsBackTheSame()
        {
            ILocaManager table = ILocaManager.Instance();
            ILocaEdit edit = ILocaManager.GetEditor();
            edit.InitNewLocaTable("de");
            edit.Set("Default.HELLO", "Grüß dich");
            // The trailing space and the non-ASCII letters check that values come back character
            // for character.
            edit.Set("Default.DAY", "Tag ");
            edit.Set("Shop.BUY", "Kaufen!");
            string[] keys = table.GetKeys().OrderBy(k => k).ToArray();
            string[] values = keys.Select(k => table[k]).ToArray();
            // chars is the expected character set: each distinct character of the three values,
            // sorted by char code. Save returns it and also writes it into the text.
            string chars = string.Concat("Grüß dichTag Kaufen!".Distinct().OrderBy(c => c));

            string file = Path.Combine(Run.NewData(), "loca_de.xml");
            Assert.Equal(chars, edit.Save(file));
            string text = edit.SaveToText();
            Assert.Contains("<language id=\"de\">", text);
            Assert.Contains("<characterset>" + chars + "</characterset>", text);

            // Reinitialising as en before each load shows that the locale read back, de, comes
            // from the saved data.
            edit.InitNewLocaTable("en");
            Assert.True(table.Load(file));
            AssertSame();

            edit.InitNewLocaTable("en");
            // The same text, as UTF-8 bytes, goes through LoadFromText, so both the file path and
            // the in-memory path are covered.
            Assert.True(table.LoadFromText(Encoding.UTF8.GetBytes(text)));
            AssertSame();

            void AssertSame()
            {
                Assert.Equal("de", table.CurrentLocale);
                Assert.Equal(keys, table.GetKeys().OrderBy(k => k).ToArray());
                Assert.Equal(values, keys.Select(k => table[k]).ToArray());
                Assert.Equal(new[] { "BUY" }, table.GetKeys("Shop"));
                // Three entries: loading adds no keys beyond the saved ones.
                Assert.Equal(3, table.NumEntries);
                Assert.Equal(chars, table.GetUsedCharacterSet());
            }
        }
    }
}
