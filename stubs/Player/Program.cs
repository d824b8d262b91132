// Stand-in for the Unity player: the host's part and no more. It selects the server setting, runs the
// project's [RuntimeInitializeOnLoadMethod] methods around loading the first scene, and runs the engine
// stand-in's frame loop at 60 frames a second, reading typed commands on standard input between frames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Minerel;
using Minerel.GUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Minerel.Player
{
    public static class Program
    {
        const string FirstScene = "Title";

        public static int Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--server": EnvironmentSetting.SetLocalServer(args[i + 1]); break;
                    case "--data": EngineLoop.DataFolder = System.IO.Path.GetFullPath(args[i + 1]); break;
                    case "--version": EngineLoop.Version = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown setting " + args[i]); return 2;
                }
            }
            System.IO.Directory.CreateDirectory(EngineLoop.DataFolder);
            Start(typeof(SceneManifest).Assembly);

            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    commands.Add(line);
                }
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();

            var clock = Stopwatch.StartNew();
            long frame = 0;
            int waitFrames = 0;
            while (!EngineLoop.QuitRequested)
            {
                if (waitFrames > 0)
                {
                    waitFrames--;
                }
                else if (commands.TryTake(out var command))
                {
                    waitFrames = Run(command.Trim());
                    if (waitFrames < 0)
                    {
                        break;
                    }
                }
                else if (commands.IsCompleted)
                {
                    break;
                }
                EngineLoop.Step();
                frame++;
                var ahead = TimeSpan.FromSeconds(frame * EngineLoop.FrameSeconds) - clock.Elapsed;
                if (ahead > TimeSpan.Zero)
                {
                    Thread.Sleep(ahead);
                }
            }
            return 0;
        }

        /// <summary>Registers the scenes, then runs the start-up methods and loads the first scene in Unity's order.</summary>
        public static void Start(Assembly project)
        {
            foreach (var type in project.GetTypes())
            {
                var manifest = type.GetCustomAttribute<SceneManifest>();
                if (manifest != null)
                {
                    EngineLoop.SceneTypes[manifest.SceneName] = type;
                }
            }
            var methods = project.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (method: m, attribute: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(p => p.attribute != null)
                .ToList();
            // Only BeforeSceneLoad and AfterSceneLoad methods run here, and methods with any other
            // load type are never invoked; Unity also runs SubsystemRegistration,
            // AfterAssembliesLoaded and BeforeSplashScreen methods before the first scene.
            foreach (var p in methods.Where(p => p.attribute.loadType == RuntimeInitializeLoadType.BeforeSceneLoad))
            {
                p.method.Invoke(null, null);
            }
            // The first scene is chosen by the name in FirstScene, whereas a Unity player loads
            // the scene at index 0 of the build settings.
            SceneManager.LoadScene(FirstScene);
            foreach (var p in methods.Where(p => p.attribute.loadType == RuntimeInitializeLoadType.AfterSceneLoad))
            {
                p.method.Invoke(null, null);
            }
        }

        /// <summary>Runs one command; answers the frames to wait before the next, or -1 to quit.</summary>
        static int Run(string command)
        {
            var parts = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts.Length > 0 ? parts[0] : "";
            string rest = parts.Length > 1 ? parts[1] : "";
            switch (verb)
            {
                case "":
                    return 0;
                case "screen":
                    foreach (var line in Screen())
                    {
                        Console.WriteLine(line);
                    }
                    Console.WriteLine();
                    return 0;
                case "tap":
                    var target = Find(rest);
                    Console.WriteLine(target == null ? "no such object: " + rest : Tap.Click(target) || target.GetComponents<OmniButton>().Length > 0 ? "tapped " + rest : "nothing took the tap: " + rest);
                    return 0;
                case "type":
                    int space = rest.IndexOf(' ');
                    var field = Find(space < 0 ? rest : rest.Substring(0, space));
                    string text = space < 0 ? "" : rest.Substring(space + 1);
                    Console.WriteLine(field != null && Tap.Type(field, text) ? "typed " + rest : "no input field: " + rest);
                    return 0;
                case "slide":
                    int gap = rest.LastIndexOf(' ');
                    var slider = gap < 0 ? null : Find(rest.Substring(0, gap))?.GetComponent<Slider>();
                    Console.WriteLine(slider != null && Tap.Slide(slider, float.Parse(rest.Substring(gap + 1), CultureInfo.InvariantCulture)) ? "slid " + rest : "no slider: " + rest);
                    return 0;
                case "back":
                    EngineLoop.PressKey(KeyCode.Escape);
                    return 0;
                case "wait":
                    return (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / EngineLoop.FrameSeconds);
                case "quit":
                    return -1;
                default:
                    Console.WriteLine("commands: screen, tap PATH, type PATH TEXT, slide PATH VALUE, back, wait SECONDS, quit");
                    return 0;
            }
        }

        /// <summary>The loaded scenes' roots, scene by scene, then those kept across loads (the open dialogs).</summary>
        static IEnumerable<(string scene, GameObject root)> Roots()
        {
            var kept = new List<(string, GameObject)>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                foreach (var root in scene.GetRootGameObjects())
                {
                    yield return (scene.name, root);
                }
            }
            foreach (var transform in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (transform.parent == null && transform.gameObject.scene.name == "DontDestroyOnLoad")
                {
                    yield return ("DontDestroyOnLoad", transform.gameObject);
                }
            }
        }

        static IEnumerable<string> Screen()
        {
            foreach (var (scene, root) in Roots())
            {
                foreach (var line in Shown(root, scene + "/" + root.name))
                {
                    yield return line;
                }
            }
        }

        static IEnumerable<string> Shown(GameObject gameObject, string path)
        {
            if (!gameObject.activeInHierarchy)
            {
                yield break;
            }
            var text = gameObject.GetComponents<Text>().FirstOrDefault(t => t.enabled);
            var selectable = gameObject.GetComponents<Selectable>().FirstOrDefault(s => s.enabled && (s is Button || s is Toggle || s is InputField || s is Slider));
            if (selectable != null)
            {
                string state = selectable.IsInteractable() ? "" : " (disabled)";
                string kind = selectable is Button ? "button" : selectable is Toggle ? "toggle " + (((Toggle)selectable).isOn ? "on" : "off")
                    : selectable is Slider ? "slider " + ((Slider)selectable).value.ToString(CultureInfo.InvariantCulture) : "input \"" + ((InputField)selectable).text + "\"";
                yield return path + " [" + kind + "]" + state;
            }
            else if (gameObject.GetComponents<OmniButton>().Any(b => b.enabled))
            {
                yield return path + " [button]";
            }
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                yield return path + ": " + text.text.Replace("\n", " / ");
            }
            foreach (Transform child in gameObject.transform)
            {
                foreach (var line in Shown(child.gameObject, path + "/" + Name(child)))
                {
                    yield return line;
                }
            }
        }

        /// <summary>The name that tells siblings apart: the second and later of one name are name#1, name#2, ...</summary>
        static string Name(Transform child)
        {
            int nth = child.parent.Cast<Transform>().TakeWhile(c => c != child).Count(c => c.name == child.name);
            return nth == 0 ? child.name : child.name + "#" + nth;
        }

        static GameObject Find(string path)
        {
            foreach (var (scene, root) in Roots())
            {
                string prefix = scene + "/" + root.name;
                if (path == prefix)
                {
                    return root;
                }
                if (path.StartsWith(prefix + "/"))
                {
                    // Walks the names that show; Transform.Find would add a blank child to a placeholder.
                    Transform found = root.transform;
                    foreach (var name in path.Substring(prefix.Length + 1).Split('/'))
                    {
                        found = found?.Cast<Transform>().FirstOrDefault(c => Name(c) == name && c.gameObject.activeInHierarchy);
                    }
                    if (found != null)
                    {
                        return found.gameObject;
                    }
                }
            }
            return null;
        }
    }
}
