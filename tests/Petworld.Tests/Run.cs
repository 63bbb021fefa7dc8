using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Petworld.Tests
{
    // a fresh data folder per test, the shipped scene, driven through the player API
    public static class Run
    {
        /// <summary>
        /// A new folder per call, so prefs and saves never leak between tests; tests run one at a
        /// time because they share statics.
        /// </summary>
        public static string NewData()
        {
            string dir = Path.Combine(Path.GetTempPath(), "petworld-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Passing an earlier folder restarts on its prefs and saves; that is how tests count
        /// starts.
        /// </summary>
        public static string Start(string _data = null, int _seed = 1, bool _offline = false)
        {
            Player.echo = false;
            Player.frameStep = 0.1f;
            _data = _data ?? NewData();
            // statics outlive a scene load; the store UI's state would make the new scene skip showing its start button
            typeof(Store.IngameStoreUI).GetProperty("state").SetValue(null, Store.IngameStoreUI.StoreState.off);
            // and a store (or news) left open keeps the focus locked: no tap would reach anything
            FocusManager.SetLocked(false);
            Player.Start(_data, _seed, _offline);
            // Startup needs these frames before the menu and its buttons can be asserted.
            Player.Step(3);
            return _data;
        }

        // a save in the first slot, loaded from the main menu (the news popup of a first load closed)
        public static string Load(SaveData _save)
        {
            string data = NewData();
            Directory.CreateDirectory(Path.Combine(data, "Savegames"));
            // The file name picks the slot: savegame1.xml is Slot1.
            using (FileStream f = File.Create(Path.Combine(data, "Savegames", "savegame1.xml"))) new XmlSerializer(typeof(SaveData)).Serialize(f, _save);
            Start(data);
            Player.Tap("PlayButton");
            Player.Wait(1);
            Player.Tap("Slot1");
            Player.Wait(1);
            // A first load may show no news popup, hence the null check.
            Player.Find("NewsPopup")?.GetComponent<NewsPopup>().OnClose();
            Player.Wait(1);
            return data;
        }

        // the clip of the game's last sound, or of the last one played at a point (the audio stand-in keeps them)
        public static string LastSound(bool _atPoint = false)
        {
            // The clip played at a point is held in a static field, so no instance is needed to
            // read it.
            AudioSource src = _atPoint ? null : SoundPlayer.Instance.GetComponent<AudioSource>();
            return ((AudioClip)typeof(AudioSource).GetField(_atPoint ? "lastClipAtPoint" : "lastOneShot", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static).GetValue(src)).name;
        }

        /// <summary>
        /// Both helpers match substrings; a short text can also match longer lines.
        /// </summary>
        public static bool Logged(string _text) { return Player.log.Any(l => l.Contains(_text)); }
        public static bool Shows(string _text) { return Player.ScreenLines().Any(l => l.Contains(_text)); }
        public static void NoExceptions() { Assert.DoesNotContain(Player.log, l => l.StartsWith("Exception") || l.StartsWith("Error")); }
    }
}
