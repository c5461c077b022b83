// The host's commands: each line drives the engine stand-in as a player would (frames, taps on
// the interface, touches and keys) or prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using FairyGUI;
using Game.CrazyBus.Scripts;
using UnityEngine;

namespace CrazyBus.Example
{
    public static class Host
    {
        /// <summary>Runs one command line; false once the program should end.</summary>
        public static bool Execute(string line)
        {
            // The split yields at most three words, so type keeps the spaces of its text: "type
            // name hello world" gives words[2] = "hello world". Blank lines and lines starting
            // with # do nothing.
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            switch (words[0])
            {
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "click":
                    Click(Find(words[1], true));
                    break;
                case "type":
                    var input = (GTextInput)Find(words[1], true);
                    // With no text given the field is emptied; the two events stand for the
                    // player's typing and then leaving the field.
                    input.text = words.Length > 2 ? words[2] : "";
                    input.onChanged.Call();
                    input.onFocusOut.Call();
                    break;
                case "scroll":
                    // The list need not be touchable, only visible, since scrolling is not a
                    // touch.
                    var list = (GList)Find(words[1], false);
                    // N counts from the first child now in view and may be negative: with child 4
                    // first in view, "scroll list -2" brings child 2 into view.
                    list.ScrollToView(list.GetFirstChildInView() + int.Parse(words[2]));
                    break;
                case "press":
                    Input.Press(Number(words[1]), Number(words[2]));
                    EngineLoop.Frame();
                    break;
                case "move":
                    Input.Move(Number(words[1]), Number(words[2]));
                    EngineLoop.Frame();
                    break;
                case "release":
                    Input.Release();
                    EngineLoop.Frame();
                    break;
                case "key":
                    // The name must match a KeyCode member exactly, as Enum.Parse is
                    // case-sensitive here.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    EngineLoop.Frame();
                    break;
                case "screen":
                    Console.Write(Screen());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            // A handled command still ends the program once the game has asked to quit during it.
            return !EngineLoop.QuitRequested;
        }

        static float Number(string word)
        {
            // Invariant culture, so "0.5" reads the same whatever the machine's locale.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        public static void Wait(float seconds)
        {
            // Seconds become whole frames with Math.Round, which rounds halves to even: with a
            // frame time of 0.02, wait 0.05 gives 2.5 and runs 2 frames. The loop also stops early
            // once a quit is requested.
            int frames = (int)Math.Round(seconds / EngineLoop.FrameTime);
            for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
            {
                EngineLoop.Frame();
            }
        }

        static void Click(GObject target)
        {
            if (target is GButton button)
            {
                // FireClick without the pressed effect but with the click call, so the button's
                // own selection change and its click listeners both run.
                button.FireClick(false, true);
            }
            else
            {
                // A plain object only has its onClick listeners called.
                target.onClick.Call();
            }
        }

        static bool Shown(GObject obj, bool touch)
        {
            // The object and every ancestor up to the root must be visible, and with touch also
            // touchable.
            for (GObject o = obj; o != null; o = o.parent)
            {
                if (!o.visible || (touch && !o.touchable))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Depth-first, each child before its descendants and children in index order, so later
        /// results are drawn over earlier ones.
        /// </summary>
        static IEnumerable<GObject> Tree(GComponent parent)
        {
            for (int i = 0; i < parent.numChildren; i++)
            {
                GObject child = parent.GetChildAt(i);
                yield return child;
                if (child is GComponent component)
                {
                    foreach (var descendant in Tree(component))
                    {
                        yield return descendant;
                    }
                }
            }
        }

        /// <summary>The topmost shown object of that name; "a/b" names b under an a, for a clash.</summary>
        static GObject Find(string path, bool touch)
        {
            string[] names = path.Split('/');
            // The last match in that order is the topmost one on the screen.
            GObject found = Tree(GRoot.inst).LastOrDefault(o => Matches(o, names) && Shown(o, touch));
            return found ?? throw new ArgumentException("nothing named " + path + " on the screen");
        }

        static bool Matches(GObject obj, string[] names)
        {
            // The last name must be the object's own; the earlier names are then matched from the
            // nearest ancestor upward. They need not be direct parents: "dialog/ok" matches an ok
            // with a dialog anywhere above it.
            int i = names.Length - 1;
            if (obj.name != names[i])
            {
                return false;
            }
            for (GObject o = obj.parent; o != null && i > 0; o = o.parent)
            {
                if (o.name == names[i - 1])
                {
                    i--;
                }
            }
            return i == 0;
        }

        /// <summary>Every visible interface object indented by depth, then the sound and GUI labels.</summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            Dump(GRoot.inst, 0, text);
            AudioManager audio = AudioManager.instance;
            // The playing clip's name identifies the AudioManager field it came from, since Scene
            // names each clip after its field.
            text.AppendLine("music: " + (audio.audio.clip == null ? "none" : audio.audio.clip.name)
                + ", music volume " + audio.audio.volume + ", effects volume " + audio.sound.volume);
            foreach (string label in GUILayout.labels)
            {
                text.AppendLine("label: " + label);
            }
            return text.ToString();
        }

        static void Dump(GComponent parent, int depth, StringBuilder text)
        {
            for (int i = 0; i < parent.numChildren; i++)
            {
                GObject obj = parent.GetChildAt(i);
                // An invisible object is skipped together with everything under it.
                if (!obj.visible)
                {
                    continue;
                }
                // Two spaces per level of depth.
                var line = new StringBuilder(new string(' ', depth * 2) + obj.name);
                if (obj is GTextField && !string.IsNullOrEmpty(obj.text))
                {
                    // Newlines are escaped so each object stays on one output line.
                    line.Append(" \"" + obj.text.Replace("\n", "\\n") + "\"");
                }
                if (obj is GComponent component)
                {
                    foreach (var controller in component.Controllers)
                    {
                        // Each controller with its selected index, as "[name=1]".
                        line.Append(" [" + controller.name + "=" + controller.selectedIndex + "]");
                    }
                }
                if (obj is GButton button && button.selected)
                {
                    line.Append(" selected");
                }
                if (obj is GProgressBar bar)
                {
                    line.Append(" value=" + bar.value);
                }
                // A graph that wraps a GameObject names that object.
                if (obj is GGraph graph && graph.displayObject is GoWrapper wrapper && wrapper.wrapTarget != null)
                {
                    line.Append(" shows " + wrapper.wrapTarget.name);
                }
                text.AppendLine(line.ToString());
                if (obj is GComponent inner)
                {
                    Dump(inner, depth + 1, text);
                }
            }
        }
    }
}
