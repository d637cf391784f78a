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
    /// typed commands: wait S, hold S, click Screen.Method [arg], screen, quit.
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
                        Click(words[1], words.Length > 2 ? words[2] : null);
                        Host.Frame(FrameTime);
                        break;
                    case "screen":
                        PrintScreen();
                        break;
                    case "quit":
                        Host.Quit();
                        return;
                    default:
                        Console.WriteLine("Commands: wait S | hold S | click Screen.Method [arg] | screen | quit");
                        break;
                }
            }
            Host.Quit();
        }

        /// <summary>
        /// Calls what a button wired in the scene calls. A settings switch also flips itself after
        /// the screen has read it, as its button's second listener does.
        /// </summary>
        static void Click(string target, string arg)
        {
            var parts = target.Split('.');
            var component = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == parts[0]);
            var method = component?.GetType().GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public);
            if (method == null)
            {
                Console.WriteLine("No such button: " + target);
                return;
            }
            var parameters = method.GetParameters();
            var values = parameters.Length == 0 ? new object[0]
                : new[] {Convert.ChangeType(arg, parameters[0].ParameterType, CultureInfo.InvariantCulture)};
            method.Invoke(component, values);

            var switchField = SwitchOf(parts[1]);
            if (component is ScreenSettings && switchField != null)
                ((SwitchAnim) component.GetType().GetField(switchField, BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(component)).AnimateSwitch(true);
        }

        static string SwitchOf(string method)
        {
            switch (method)
            {
                case "OnSoundMuteToggle": return "sound_mute_toggle";
                case "OnMusicMuteToggle": return "music_mute_toggle";
                case "OnVibrationToggle": return "vibration_toggle";
                case "OnNotificationsToggle": return "notifications_toggle";
                case "OnCheckmarkLanguage": return "language_en_ru_toggle";
                default: return null;
            }
        }

        /// <summary>
        /// Prints the shown screen and windows with their texts, as a person would read them.
        /// </summary>
        static void PrintScreen()
        {
            var shown = Object.FindObjectsOfType<MonoBehaviour>()
                .Where(c => c is ScreenBase || c is WindowBase)
                .OrderBy(c => c is WindowBase);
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
