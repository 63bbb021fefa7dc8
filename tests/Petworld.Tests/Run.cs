using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Petworld.Tests
{
    // a fresh data folder per test, the shipped scene, driven through the player API
    public static class Run
    {
        public static string NewData()
        {
            string dir = Path.Combine(Path.GetTempPath(), "petworld-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Start(string _data = null, int _seed = 1, bool _offline = false)
        {
            Player.echo = false;
            Player.frameStep = 0.1f;
            _data = _data ?? NewData();
            // statics outlive a scene load; the store UI's state would make the new scene skip showing its start button
            typeof(Store.IngameStoreUI).GetProperty("state").SetValue(null, Store.IngameStoreUI.StoreState.off);
            Player.Start(_data, _seed, _offline);
            Player.Step(3);
            return _data;
        }

        public static bool Logged(string _text) { return Player.log.Any(l => l.Contains(_text)); }
        public static bool Shows(string _text) { return Player.ScreenLines().Any(l => l.Contains(_text)); }
        public static void NoExceptions() { Assert.DoesNotContain(Player.log, l => l.StartsWith("Exception") || l.StartsWith("Error")); }
    }
}
