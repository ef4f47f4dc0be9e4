// The start: does Unity's part and no more — persistentDataPath, the boot object "Main", GameClient.Init(),
// frames in real time, and the player's finger and eye as commands on standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using UIFramework;
using UnityEngine;

namespace Host
{
    /// <summary>The launcher's boot object; the game tells it when loading has finished.</summary>
    public class Main : MonoBehaviour
    {
        /// <summary>
        /// Only prints a marker line, so the console shows when loading has finished; it keeps no
        /// state.
        /// </summary>
        void LoadFinish()
        {
            Console.WriteLine("[host] LoadFinish");
        }
    }

    public static class Program
    {
        const string Help = "commands: click NAME | press NAME | enter NAME | type NAME TEXT | views | wait N | quit";

        public static int Main(string[] args)
        {
            // The data directory is the first argument, else the HOST_DATA variable, else
            // "host-data" under the current directory; GetFullPath then makes it absolute.
            string dataDir = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("HOST_DATA") ?? "host-data";
            Directory.CreateDirectory(dataDir);
            Application.persistentDataPath = Path.GetFullPath(dataDir);
            Console.WriteLine("[host] data: " + Application.persistentDataPath + "\n[host] " + Help);

            new GameObject("Main").AddComponent<Main>();
            HotfixScript.GameClient.Init();

            // Standard input is read on its own thread; the commands run on the frame thread between frames.
            var commands = new BlockingCollection<string>();
            // At end of input ReadLine returns null and "quit" is queued, so a piped script ends
            // the loop; being a background thread, it never keeps the process alive.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Add(line);
                commands.Add("quit");
            }) { IsBackground = true }.Start();

            var clock = Stopwatch.StartNew();
            // last starts at 0, so the first tick's delta is only the time since the stopwatch
            // started.
            double last = 0, waitUntil = 0;
            while (true)
            {
                double now = clock.Elapsed.TotalSeconds;
                EngineLoop.Tick((float)(now - last));
                last = now;
                // One command a frame, as a finger would; "wait" holds the next one back.
                if (now >= waitUntil && commands.TryTake(out string line) && !Run(line.Trim(), now, ref waitUntil))
                    return 0;
                // Aims at 60 frames a second: with a 16.67 ms budget and 5 ms spent this frame, it
                // sleeps 11 ms after truncation; an over-long frame sleeps 0.
                Thread.Sleep(Math.Max(0, (int)(1000 / 60.0 - (clock.Elapsed.TotalSeconds - now) * 1000)));
            }
        }

        /// <summary>Runs one command line; false after quit.</summary>
        static bool Run(string line, double now, ref double waitUntil)
        {
            if (line.Length == 0) return true;
            Console.WriteLine("> " + line);
            // At most three parts: "type name hello world" gives type, name and "hello world", so
            // typed text keeps its spaces.
            string[] p = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // Everything after the command word, so a name containing spaces stays whole for
            // click, press and enter.
            string rest = line.Substring(p[0].Length).Trim();
            switch (p[0])
            {
                case "click":
                case "press":
                case "enter":
                    Func<string, bool> finger = p[0] == "click" ? UIManager.Click : p[0] == "press" ? UIManager.Press : UIManager.Enter;
                    if (rest.Length == 0 || !finger(rest)) Console.WriteLine("[host] nothing named " + rest);
                    break;
                case "type":
                    // The text is optional and defaults to empty.
                    if (p.Length < 2 || !UIManager.TypeText(p[1], p.Length > 2 ? p[2] : "")) Console.WriteLine("[host] no input field " + rest);
                    break;
                case "views":
                    foreach (UIBaseView view in UIManager.GetOpenViews())
                    {
                        // Views whose object is inactive in the hierarchy are left out of the
                        // listing.
                        if (!view.uiACom.gameObject.activeInHierarchy) continue;
                        Console.WriteLine("[" + view.property.viewId + "] " + view.GetType().Name);
                        // Rich-text tags are stripped and line breaks become " / ", so each text
                        // fits on one line.
                        foreach (var text in UIManager.GetTexts(view))
                            Console.WriteLine("    " + text.Key + ": " + Regex.Replace(text.Value, "<[^>]*>", "").Replace("\n", " / "));
                    }
                    break;
                case "wait":
                    // A bad or missing number leaves seconds at 0, which clears any wait; "wait 2"
                    // at now=10 holds the queued commands until a frame with now at least 12.
                    double.TryParse(rest, out double seconds);
                    waitUntil = now + seconds;
                    break;
                case "quit":
                    // Returning false makes Main return 0 after the engine has been told to quit.
                    EngineLoop.Quit();
                    Console.WriteLine("[host] bye");
                    return false;
                default:
                    Console.WriteLine("[host] " + Help);
                    break;
            }
            return true;
        }
    }
}
