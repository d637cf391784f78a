using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GameFramework;
using GameFramework.UI;
using Sources;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The host: what the Unity player does. It builds the scene, runs the player loop and reads
    /// typed commands: wait S, hold S, click Screen.Method, screen, quit.
    /// </summary>
    public static class Program
    {
        const float FrameTime = 1f / 60f;

        public static void Main(string[] args)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // A fixed seed by default, so the same lines give the same parking every time.
            int seed = args.Length > 1 && args[0] == "--seed" ? int.Parse(args[1]) : 1;
            UnityEngine.Random.InitState(seed);

            SceneBuilder.Build();
            Host.Run(1f, FrameTime);
            PrintScreen();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line.Trim());
                switch (words[0])
                {
                    case "wait":
                        Host.Run(float.Parse(words[1]), FrameTime);
                        break;
                    case "hold":
                        // A finger on the middle of the screen, held, then lifted.
                        Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
                        Input.SetMouseButton(0, true);
                        Host.Run(float.Parse(words[1]), FrameTime);
                        Input.SetMouseButton(0, false);
                        Host.Frame(FrameTime);
                        break;
                    case "click":
                        Click(words[1]);
                        Host.Frame(FrameTime);
                        break;
                    case "screen":
                        PrintScreen();
                        break;
                    case "quit":
                        Host.Quit();
                        return;
                    default:
                        Console.WriteLine("Commands: wait S | hold S | click Screen.Method | screen | quit");
                        break;
                }
            }
            Host.Quit();
        }

        /// <summary>
        /// Taps a button by its path on the shown screen (Screen/child/button), or calls what a
        /// button wired in the scene calls (Screen.Method, without arguments: a button that passes
        /// one is tapped by its path). An exception is logged, as Unity logs one from a button.
        /// </summary>
        static void Click(string target)
        {
            var parts = target.Split('/', 2);
            var type = parts.Length == 2 ? parts[0] : target.Split('.')[0];
            var component = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == type);
            try
            {
                if (parts.Length == 2)
                {
                    var button = component?.transform.Find(parts[1])?.GetComponent<Button>();
                    if (button == null || !button.gameObject.activeInHierarchy || !button.interactable)
                        Console.WriteLine("No button to tap: " + target);
                    else
                        button.onClick.Invoke();
                    return;
                }
                var method = component?.GetType().GetMethod(target.Split('.')[1], BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes);
                if (method == null)
                {
                    Console.WriteLine("No such button: " + target);
                    return;
                }
                method.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>
        /// Prints the shown screen and windows with their texts, as a person would read them.
        /// </summary>
        static void PrintScreen()
        {
            var shown = Object.FindObjectsOfType<MonoBehaviour>()
                .Where(c => c is WindowBase)
                .OrderBy(c => !(c is ScreenBase));
            foreach (var ui in shown)
            {
                Console.WriteLine("[" + ui.GetType().Name + "]");
                foreach (var text in ui.GetComponentsInChildren<Text>())
                {
                    if (text.text.Length > 0)
                        Console.WriteLine("  " + Path(text.transform, ui.transform) + ": " + text.text);
                }
                foreach (var image in ui.GetComponentsInChildren<Image>())
                {
                    if (image.overrideSprite)
                        Console.WriteLine("  " + Path(image.transform, ui.transform) + ": <" + image.overrideSprite.name + ">");
                }
                foreach (var toggle in ui.GetComponentsInChildren<SwitchAnim>())
                    Console.WriteLine("  " + Path(toggle.transform, ui.transform) + ": " + (toggle.isOn ? "on" : "off"));
                foreach (var button in ui.GetComponentsInChildren<Button>())
                {
                    if (!button.interactable)
                        Console.WriteLine("  " + Path(button.transform, ui.transform) + ": (disabled)");
                }
            }
        }

        static string Path(Transform t, Transform root)
        {
            return t.parent == null || t.parent == root ? t.name : Path(t.parent, root) + "/" + t.name;
        }
    }
}
