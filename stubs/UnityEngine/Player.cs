// Stand-in for the engine's player as the host and the tests drive it: loads the scene, runs frames at a fixed step,
// delivers the player's input (taps, drags, swipes, pinches, keys, native messages, pause) and reads what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        public static float frameStep = 1f / 30f;
        public static bool echo = true;
        public static string resourcesPath;
        public static readonly List<string> log = new List<string>();

        // a fresh run: the previous scene's objects are gone, statics stay (as a second play-mode start without domain reload)
        public static void Reset(string _dataFolder, int _seed = 0, bool _offline = false)
        {
            Engine.logger = null;
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            Application.dataFolder = Path.GetFullPath(_dataFolder);
            Application.offline = _offline;
            Application.quitRequested = false;
            Application.openedUrls.Clear();
            Directory.CreateDirectory(Application.dataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.Reload();
            Resources.Clear();
            Random.InitState(_seed);
            SceneFile.resourcesPath = resourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            try
            {
                Assembly.Load("Petworld");
            }
            catch (IOException)
            {
            }
            SceneFile.ResetTypes();
            log.Clear();
            Engine.logger = line =>
            {
                log.Add(line);
                if (echo)
                {
                    Console.WriteLine(line);
                }
            };
        }

        public static void Start(string _dataFolder, int _seed = 0, bool _offline = false, string _scene = null)
        {
            Reset(_dataFolder, _seed, _offline);
            SceneFile.LoadScene(_scene ?? Path.Combine(AppContext.BaseDirectory, "Scenes", "Petworld.json"));
        }

        public static void Step(int _frames = 1)
        {
            for (int i = 0; i < _frames && !Application.quitRequested; i++)
            {
                Engine.Frame(frameStep);
            }
        }

        public static void Wait(float _seconds) { Step(Mathf.CeilToInt(_seconds / frameStep)); }

        // NAME#N: the n-th active object of that name or path
        public static GameObject Find(string _nameOrPath)
        {
            string[] w = _nameOrPath.Split('#');
            int n = w.Length > 1 ? int.Parse(w[1]) : 1;
            foreach (GameObject go in Engine.objects)
            {
                if (go.activeInHierarchy && Transform.MatchesPath(go.transform, w[0]) && --n == 0)
                {
                    return go;
                }
            }
            return null;
        }

        // where a tap on the object lands: a GUITexture's centre, what it drew with GUI, or its collider seen by the main camera
        public static Vector2 PointOf(GameObject _go)
        {
            GUITexture tex = _go.GetComponent<GUITexture>();
            if (tex != null)
            {
                Vector3 p = _go.transform.position;
                return new Vector2(tex.pixelInset.center.x + p.x * Screen.width, tex.pixelInset.center.y + p.y * Screen.height);
            }
            foreach (GUIRecord r in GUI.records)
            {
                if (r.owner == _go)
                {
                    return new Vector2(r.rect.center.x, Screen.height - r.rect.center.y);
                }
            }
            Collider c = _go.GetComponentInChildren<Collider>();
            if (c == null)
            {
                return Camera.main.WorldToScreenPoint(_go.transform.position);
            }
            // the centre, or else the first point of a grid inside the bounds where the camera's ray first reaches the object
            // or what lies within it (an animal in its box, a click zone laid over it)
            Bounds b = c.bounds, all = b;
            foreach (Collider o in _go.GetComponentsInChildren<Collider>())
            {
                all.Encapsulate(o.bounds.min);
                all.Encapsulate(o.bounds.max);
            }
            for (int i = 0; i < 126; i++)
            {
                Vector3 p = Camera.main.WorldToScreenPoint(i == 0 ? b.center : b.min + Vector3.Scale(b.size, (new Vector3((i - 1) % 5, (i - 1) / 5 % 5, (i - 1) / 25) * 2 + Vector3.one) / 10f));
                if (OnScreen(p) && Physics.Raycast(Camera.main.ScreenPointToRay(p), out RaycastHit hit, 1000f, 1 << c.gameObject.layer) && all.Contains(hit.collider.bounds.center))
                {
                    return p;
                }
            }
            return Camera.main.WorldToScreenPoint(b.center);
        }

        public static bool OnScreen(Vector2 _point) { return new Rect(0, 0, Screen.width, Screen.height).Contains(_point); }

        private static GameObject Require(string _name)
        {
            GameObject go = Find(_name);
            if (go == null)
            {
                Engine.Log("[Player] no active object " + _name);
            }
            return go;
        }

        // a tap, or a touch held down for some seconds
        public static bool Tap(string _name, float _hold = 0f)
        {
            GameObject go = Require(_name);
            if (go == null)
            {
                return false;
            }
            UI.Button button = go.GetComponent<UI.Button>();
            EventSystems.EventTrigger trigger = go.GetComponent<EventSystems.EventTrigger>();
            if (button != null || trigger != null)
            {
                Engine.Log("[Player] tap " + _name);
                trigger?.Pointer(true);
                Hold(_hold);
                trigger?.Pointer(false);
                button?.Press();
                Step(2);
                return true;
            }
            return TapAt(PointOf(go), _name, _hold);
        }

        // frames for a held touch, in real time as well: some code reads the clock; the last one past the end
        private static void Hold(float _seconds)
        {
            Step(1);
            for (DateTime end = DateTime.Now.AddSeconds(_seconds); DateTime.Now < end; Thread.Sleep((int)(frameStep * 1000)))
            {
                Step(1);
            }
            Step(1);
        }

        // a touch lands only on the screen
        public static bool TapAt(Vector2 _point, string _what = null, float _hold = 0f)
        {
            Engine.Log("[Player] tap " + (_what ?? "") + " at " + _point + (OnScreen(_point) ? "" : ": off the screen"));
            if (!OnScreen(_point))
            {
                return false;
            }
            Input.SetMouse(_point, true);
            Hold(_hold);
            Input.SetMouse(_point, false);
            Step(2);
            return true;
        }

        public static bool Drag(string _from, string _to)
        {
            GameObject from = Require(_from), to = Require(_to);
            if (from == null || to == null)
            {
                return false;
            }
            // a drag and drop rests on its target a moment before the finger lifts
            return DragPoints(PointOf(from), PointOf(to), 10, 0.5f);
        }

        public static bool DragPoints(Vector2 _a, Vector2 _b, int _frames, float _rest = 0f)
        {
            Engine.Log("[Player] drag from " + _a + " to " + _b + (OnScreen(_a) && OnScreen(_b) ? "" : ": off the screen"));
            if (!OnScreen(_a) || !OnScreen(_b))
            {
                return false;
            }
            Input.SetMouse(_a, true);
            Step(2);
            for (int i = 1; i <= _frames; i++)
            {
                Input.SetMouse(Vector2.Lerp(_a, _b, i / (float)_frames), true);
                Step(1);
            }
            Step(1);
            Wait(_rest);
            Input.SetMouse(_b, false);
            Step(2);
            return true;
        }

        public static void Swipe(string _direction)
        {
            Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector2 dir = _direction == "up" ? new Vector2(0, 1) : _direction == "down" ? new Vector2(0, -1) : _direction == "left" ? new Vector2(-1, 0) : new Vector2(1, 0);
            DragPoints(centre - dir * 150f, centre + dir * 150f, 3);
        }

        public static void Pinch(bool _spread)
        {
            Engine.Log("[Player] pinch " + (_spread ? "out" : "in"));
            Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            for (int i = 0; i <= 6; i++)
            {
                float d = _spread ? 50f + 20f * i : 170f - 20f * i;
                TouchPhase phase = i == 0 ? TouchPhase.Began : i == 6 ? TouchPhase.Ended : TouchPhase.Moved;
                Input.SetTouches(new Touch[] { new Touch { fingerId = 0, position = centre - new Vector2(d, 0), phase = phase }, new Touch { fingerId = 1, position = centre + new Vector2(d, 0), phase = phase } });
                Step(1);
            }
            Input.SetTouches(new Touch[0]);
            Step(1);
        }

        public static void Key(KeyCode _key)
        {
            Engine.Log("[Player] key " + _key);
            Input.PressKey(_key);
            Step(2);
        }

        // a native plugin's UnitySendMessage: this game's native side sends only the rate dialog's answer
        public static bool Send(string _object, string _method, string _arg)
        {
            if (_method != "OnRateMyAppButtonResult")
            {
                Engine.Log("[Player] no native plugin sends " + _method);
                return false;
            }
            GameObject go = Require(_object);
            if (go != null)
            {
                go.SendMessage(_method, _arg, SendMessageOptions.RequireReceiver);
                Step(1);
            }
            return go != null;
        }

        public static void Pause(bool _pause)
        {
            Engine.Log("[Player] " + (_pause ? "pause" : "resume"));
            Engine.Broadcast("OnApplicationPause", _pause);
            Step(1);
        }

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            Engine.Reset();
        }

        // the texts and buttons drawn in the last frame
        public static List<string> ScreenLines()
        {
            List<string> lines = new List<string>();
            foreach (GUIRecord r in GUI.records)
            {
                if (r.rect.xMax <= 0 || r.rect.x >= Screen.width || r.rect.yMax <= 0 || r.rect.y >= Screen.height)
                {
                    continue;
                }
                string owner = r.owner != null ? r.owner.name : "gui";
                if (r.kind == "button")
                {
                    lines.Add("[" + (string.IsNullOrEmpty(r.text) ? owner : r.text) + "]");
                }
                else if (!string.IsNullOrEmpty(r.text))
                {
                    lines.Add(owner + ": " + r.text.Replace("\n", " / "));
                }
            }
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy || go.GetComponent<GUITexture>() != null && !OnScreen(PointOf(go)))
                {
                    continue;
                }
                foreach (Component c in go.m_components)
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || !b.enabled)
                    {
                        continue;
                    }
                    if (c is UI.Text text && !string.IsNullOrEmpty(text.text))
                    {
                        lines.Add(go.name + ": " + text.text);
                    }
                    else if (c is UI.Button || c.GetType().Name == "UIButton")
                    {
                        lines.Add("[" + go.name + "]");
                    }
                    else if (c.GetType().Name == "UIProgressBar")
                    {
                        lines.Add(go.name + ": " + ((float)c.GetType().GetField("fill").GetValue(c)).ToString("P0"));
                    }
                }
            }
            return lines;
        }
    }
}
