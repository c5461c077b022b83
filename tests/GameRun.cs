// Test helper: starts the example's scene afresh in this process (the stand-ins' state, the
// game's singletons, PlayerPrefs and Random's seed reset), runs the example's commands and hands
// back what they printed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CrazyBus.Example;
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CrazyBus.Tests
{
    public static class GameRun
    {
        static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "crazybus-tests-" + Environment.ProcessId + ".txt");

        static void Clear(Type type, string field)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, null);
        }

        /// <summary>A new game process as far as the game can tell; prefs are PlayerPrefs file lines.</summary>
        public static void Reset(params string[] prefs)
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS", PrefsFile);
            File.WriteAllLines(PrefsFile, prefs);
            EngineLoop.Reset();
            foreach (var (type, field) in new[] { (typeof(UserManager), "_inst"), (typeof(UIManager), "_instance"),
                (typeof(EventManager), "_instance"), (typeof(LayerManager), "_instance"), (typeof(ObjArrowManager), "_instance"),
                (typeof(ADManager), "_instance"), (typeof(AudioManager), "instance") })
            {
                Clear(type, field);
            }
            ResLoadManager.dic.Clear();
            InitGame.IsReplay = InitGame.isBeginGame = InitGame.hasCopCatch = false;
            InitGame.fightBuff = 0;
            InitGame.per1 = 10;
            InitGame.per2 = 15;
            InitGame.per3 = 20;
            UnityEngine.Random.InitState(1);
        }

        /// <summary>Starts the game as the example does, after Reset.</summary>
        public static void Start(params string[] prefs)
        {
            Reset(prefs);
            Scene.Build();
            EngineLoop.Frame();
        }

        /// <summary>Starts the game again on the same PlayerPrefs file, as a new run would.</summary>
        public static void Restart()
        {
            Reset(File.ReadAllLines(PrefsFile));
            Scene.Build();
            EngineLoop.Frame();
        }

        /// <summary>Runs the commands; returns what was printed. The scripts must throw nothing.</summary>
        public static string Run(params string[] commands)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                foreach (string command in commands)
                {
                    Host.Execute(command);
                }
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Empty(EngineLoop.Errors);
            return output.ToString();
        }

        public static string Pref(string key)
        {
            return File.ReadAllLines(PrefsFile).Where(line => line.StartsWith(key + "\t")).Select(line => line.Substring(key.Length + 1)).FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return GameObject.Find(name);
        }
    }
}
