using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The player's input, one command a line: tap, set, axis, button, wait, show, quit.
    /// Every command but wait runs one frame after it, so that its effect shows.
    /// </summary>
    public sealed class PlayerInput
    {
        private readonly TextWriter _output;

        public PlayerInput(TextWriter output)
        {
            _output = output;
        }

        /// <summary>Runs frames for each input line until Application.Quit or the end of input.</summary>
        public void Run(TextReader input)
        {
            Engine.Step();
            string line;
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                Execute(line);
            }
            if (!Engine.QuitRequested)
            {
                Engine.Broadcast("OnApplicationQuit");
            }
            _output.WriteLine("[Host] stopped at frame " + Time.frameCount);
        }

        public void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            var space = line.IndexOf(' ');
            var command = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "tap":
                    Tap(rest);
                    break;
                case "set":
                    var cut = rest.LastIndexOf(' ');
                    Set(rest.Substring(0, Math.Max(cut, 0)), rest.Substring(cut + 1));
                    break;
                case "axis":
                    var parts = rest.Split(' ');
                    CnInputManager.SetAxis(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "button":
                    CnInputManager.PressButton(rest);
                    break;
                case "wait":
                    Engine.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
                    return;
                case "show":
                    Show(rest);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    _output.WriteLine("[Host] unknown command: " + command);
                    return;
            }
            Engine.Step();
        }

        /// <summary>
        /// Finds the active object at a scene path: root/child/child, from any loaded scene. "name#2" is the
        /// second active object of that name at its level, for lists of like-named slots.
        /// </summary>
        private GameObject Find(string path)
        {
            IEnumerable<Transform> level = SceneRoots();
            Transform found = null;
            foreach (var part in path.Split('/'))
            {
                var hash = part.LastIndexOf('#');
                var name = hash > 0 ? part.Substring(0, hash) : part;
                var index = hash > 0 ? int.Parse(part.Substring(hash + 1), CultureInfo.InvariantCulture) - 1 : 0;
                found = level.Where(t => t.name == name && t.gameObject.activeInHierarchy).Skip(index).FirstOrDefault();
                if (found == null)
                {
                    _output.WriteLine("[Host] no active object at " + path);
                    return null;
                }
                level = found.Cast<Transform>();
            }
            return found.gameObject;
        }

        private static IEnumerable<Transform> SceneRoots()
        {
            var roots = Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects());
            return roots.Concat(UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
                .Distinct().Select(g => g.transform);
        }

        private void Tap(string path)
        {
            var go = Find(path);
            if (go == null)
            {
                return;
            }
            var selectable = go.GetComponent<Selectable>();
            if (selectable != null && !selectable.IsInteractable())
            {
                _output.WriteLine("[Host] " + path + " is not interactable");
                return;
            }
            if (go.GetComponent<Button>() is Button button)
            {
                button.onClick.Invoke();
            }
            else if (go.GetComponent<Toggle>() is Toggle toggle)
            {
                toggle.isOn = !toggle.isOn;
            }
            go.GetComponent<EventTrigger>()?.Fire(EventTriggerType.PointerClick, new PointerEventData());
        }

        private void Set(string path, string value)
        {
            var go = Find(path);
            if (go == null)
            {
                return;
            }
            if (go.GetComponent<Slider>() is Slider slider)
            {
                slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            }
            else if (go.GetComponent<InputField>() is InputField field)
            {
                field.text = value;
                field.onEndEdit.Invoke(value);
            }
            else if (go.GetComponent<Toggle>() is Toggle toggle)
            {
                toggle.isOn = bool.Parse(value);
            }
        }

        private void Show(string path)
        {
            var go = Find(path);
            if (go == null)
            {
                return;
            }
            foreach (var text in go.GetComponentsInChildren<Text>())
            {
                _output.WriteLine("[Show] " + PathOf(text.transform) + ": " + text.text);
            }
        }

        private static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
