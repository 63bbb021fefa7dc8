// The start: plays the engine's part for the game. Loads the scene, runs frames at a fixed step and reads
// commands from a script file or standard input, one a line (see README.md).
using System;
using System.IO;
using UnityEngine;

string data = "data", script = null;
int seed = 0;
bool offline = false;
// Flags that take a value consume the next argument. Any other argument is the script path, and
// the last one wins.
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--data": data = args[++i]; break;
        case "--seed": seed = int.Parse(args[++i]); break;
        case "--offline": offline = true; break;
        default: script = args[i]; break;
    }
}

Player.Start(data, seed, offline);
Player.Step(3);
TextReader input = script != null ? new StreamReader(script) : Console.In;
string line;
// Stops at the end of input, or once the game has requested quit.
while (!Application.quitRequested && (line = input.ReadLine()) != null)
{
    string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Blank lines and lines starting with # are skipped without being echoed.
    if (w.Length == 0 || w[0].StartsWith("#"))
    {
        continue;
    }
    Console.WriteLine("> " + line.Trim());
    switch (w[0])
    {
        // Numbers parse with the invariant culture, so 0.5 reads the same in every locale. Tap's
        // second value defaults to 0.
        case "tap": Player.Tap(w[1], w.Length > 2 ? float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture) : 0f); break;
        case "drag": Player.Drag(w[1], w[2]); break;
        case "swipe": Player.Swipe(w[1]); break;
        case "pinch": Player.Pinch(w[1] == "out"); break;
        case "key": Player.Key(w[1] == "menu" ? KeyCode.Menu : KeyCode.Escape); break;
        // Words from the fourth on are joined back with single spaces into the last argument,
        // which is null if there are none.
        case "send": Player.Send(w[1], w[2], w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : null); break;
        case "pause": Player.Pause(true); break;
        case "resume": Player.Pause(false); break;
        case "wait": Player.Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
        case "screen": foreach (string s in Player.ScreenLines()) Console.WriteLine("  | " + s); break;
        // quit returns from the program at once, skipping the final Player.Quit below.
        case "quit": Player.Quit(); return;
        default: Console.WriteLine("unknown command: " + w[0]); break;
    }
}
Player.Quit();
