// The start: plays Unity's part for the game's scripts. It loads scene 0, runs about 30 frames a
// second and carries out the input lines it reads, typed or from a file, until `quit`.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
        }) { IsBackground = true }.Start();
        Commands.Boot();
        while (!Engine.Quitting)
        {
            while (!Engine.Quitting && lines.TryDequeue(out string line))
            {
                try
                {
                    string shown = Commands.Run(line).TrimEnd();
                    Console.Write(shown.Length > 0 ? shown + "\n" : "");
                }
                catch (Exception e)
                {
                    Console.WriteLine("can't carry out \"" + line + "\": " + e.Message);
                }
            }
            Commands.Frame();
        }
    }
}
