// Test helper: starts the example's scene afresh in this process (the stand-ins' state, the
// game's singletons, PlayerPrefs and Random's seed reset), runs the example's commands and hands
// back what they printed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CrazyBus.Example;
using FairyGUI;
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
            // The game's own late timers on riders and markers it has already destroyed throw as
            // they would in the engine; any other exception is a fault.
            Assert.DoesNotContain(EngineLoop.Errors, e => !e.Contains("RandomPlayAni.doPlay") && !e.Contains("PeopleNum.sayPlay"));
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

        /// <summary>Starts a round straight away (the tutorial done, two games played).</summary>
        public static void StartRound(params string[] prefs)
        {
            Start(new[] { "isNewGuide\t0", "totalGame\t2" }.Concat(prefs).ToArray());
            Run("click playBtn", "wait 0.1");
        }

        public static GameObject Me
        {
            get { return GameObject.Find("MyCar"); }
        }

        public static GameObject[] Rivals
        {
            get { return GameObject.FindGameObjectsWithTag("Enemy"); }
        }

        public static FightUI Fight
        {
            get { return UIManager.GetInstance().getFight(); }
        }

        /// <summary>The last interface object of that name, shown or not.</summary>
        public static GObject View(string name)
        {
            GObject found = null;
            void Walk(GComponent parent)
            {
                for (int i = 0; i < parent.numChildren; i++)
                {
                    GObject child = parent.GetChildAt(i);
                    found = child.name == name ? child : found;
                    if (child is GComponent component)
                    {
                        Walk(component);
                    }
                }
            }
            Walk(GRoot.inst);
            return found;
        }

        public static float Passengers(GameObject bus)
        {
            return bus.GetComponent<PeopleNum>().num;
        }

        /// <summary>Stands the bus still at that place, facing +z, with that speed ahead.</summary>
        public static void Place(GameObject bus, Vector3 position, float speed = 0)
        {
            if (bus.GetComponent<CarAI>() != null)
            {
                bus.GetComponent<CarAI>().enabled = false;
            }
            bus.transform.position = position;
            bus.transform.rotation = Quaternion.identity;
            bus.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, speed);
        }
    }
}
