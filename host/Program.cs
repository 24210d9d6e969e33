/*
 * Starts the host: it picks and loads a scene, then feeds standard input to Commands, one line per
 * call of the frame callback. A background thread fills a queue from standard input while
 * Engine.Run keeps calling the callback. "wait" is handled here by holding the queue until a
 * real-time moment, and the callback stops the run once input has ended and the queue is empty.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;
using Host.Scenes;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// dotnet run --project host -- [scene]: loads the scene (default Landing), runs frames in real time and reads one
    /// command per line from standard input (see Commands; "wait SECONDS" holds the next commands while frames run).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.Scenes.RegisterAll();
            string scene = args.Length > 0 ? args[0] : LandingScene.Name;
            // An unknown scene name exits with code 1 before anything is loaded.
            if (!Engine.HasScene(scene))
            {
                Console.Error.WriteLine("unknown scene: " + scene);
                return 1;
            }
            Engine.LoadScene(scene);

            var lines = new BlockingCollection<string>();
            // Runs as a background thread so that a ReadLine blocked on input does not keep the
            // process alive. CompleteAdding marks the end of input.
            new Thread(() =>
            {
                var input = new StreamReader(Console.OpenStandardInput());
                string line;
                while ((line = input.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            float resumeAt = 0;
            Engine.Run(() =>
            {
                // While waiting, lines stay queued and the callback keeps the run going.
                if (Time.realtimeSinceStartup < resumeAt) return true;
                // With no line ready, the callback returns false only when input has closed and
                // the queue is drained.
                if (!lines.TryTake(out string line)) return !lines.IsCompleted;
                string[] words = line.Trim().Split(' ');
                if (words[0] == "wait")
                {
                    // "wait 1.5" holds the next commands for 1.5 seconds. "wait" alone or "wait
                    // soon" prints the hint and holds nothing.
                    if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                        resumeAt = Time.realtimeSinceStartup + seconds;
                    else
                        Console.WriteLine("wait takes a number of seconds");
                    return true;
                }
                string output = Commands.Execute(line);
                // A blank line gives "" from Execute, so nothing is printed.
                if (output.Length > 0) Console.WriteLine(output);
                return true;
            });
            return 0;
        }
    }
}
