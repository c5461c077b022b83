// Starts the game on the engine stand-in and reads commands, one a line, from standard input or
// the file named as the argument: wait S, click NAME, type NAME TEXT, scroll NAME N, press X Y,
// move X Y, release, key NAME, screen, quit. --seed N seeds Random.
using System;
using System.IO;
using UnityEngine;

namespace CrazyBus.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader input = Console.In;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seed")
                {
                    UnityEngine.Random.InitState(int.Parse(args[++i]));
                }
                else
                {
                    input = new StreamReader(args[i]);
                }
            }
            Scene.Build();
            EngineLoop.Frame();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (!Host.Execute(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
