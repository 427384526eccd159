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
    /// The player's input, one command a line: tap, set, drag, axis, button, wait, show, pause, push, quit.
    /// Every command but wait runs one frame after it, so that its effect shows.
    /// </summary>
    public sealed class PlayerInput
    {
        private readonly TextWriter _output;
        /// <summary>The joystick axes held away from zero: each is a finger on the screen.</summary>
        private readonly HashSet<string> _heldAxes = new HashSet<string>();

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

        private void Execute(string line)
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
                    var last = rest.LastIndexOf(' ');
                    var axis = rest.Substring(0, Math.Max(last, 0));
                    var value = float.Parse(rest.Substring(last + 1), CultureInfo.InvariantCulture);
                    CnInputManager.SetAxis(axis, value);
                    if (value != 0f)
                    {
                        _heldAxes.Add(axis);
                    }
                    else
                    {
                        _heldAxes.Remove(axis);
                    }
                    break;
                case "button":
                    // "button <name> [x y]": a tap, at a screen point when given (e.g. "button Map Screen Touch 920 460").
                    var words = rest.Split(' ');
                    if (words.Length > 2 && float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                        && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                    {
                        CnInputManager.PressButton(string.Join(" ", words, 0, words.Length - 2), new Vector3(x, y, 0f));
                        break;
                    }
                    CnInputManager.PressButton(rest);
                    break;
                case "wait":
                    Engine.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
                    return;
                case "drag":
                    var to = rest.IndexOf(' ');
                    Drag(rest.Substring(0, Math.Max(to, 0)), rest.Substring(to + 1));
                    break;
                case "show":
                    Show(rest);
                    break;
                case "pause":
                    // The app going to the background (true) and coming back (false).
                    Engine.Broadcast("OnApplicationPause", bool.Parse(rest));
                    break;
                case "push":
                    // A push arriving on the device.
                    GoogleCloudMessageService.Instance.QueueMessage(rest);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    _output.WriteLine("[Host] unknown command: " + command);
                    return;
            }
            // The host is the device: a held axis, and a button during its frame, is a finger on the screen.
            Input.SetTouchCount(_heldAxes.Count + (command == "button" ? 1 : 0));
            Engine.Step();
            Input.SetTouchCount(_heldAxes.Count);
        }

        /// <summary>
        /// Finds the active object at a scene path: root/child/child, from any loaded scene. "name#2" is the
        /// second active object of that name at its level, for lists of like-named slots.
        /// </summary>
        private GameObject Find(string path)
        {
            var found = Find(SceneRoots(), path.Split('/'), 0);
            if (found == null)
            {
                _output.WriteLine("[Host] no active object at " + path);
            }
            return found?.gameObject;
        }

        /// <summary>Tries each like-named object at a level in turn (two scenes may each have a "Canvas").</summary>
        private static Transform Find(IEnumerable<Transform> level, string[] parts, int depth)
        {
            var hash = parts[depth].LastIndexOf('#');
            var name = hash > 0 ? parts[depth].Substring(0, hash) : parts[depth];
            var matches = level.Where(t => t.name == name && t.gameObject.activeInHierarchy);
            if (hash > 0)
            {
                matches = matches.Skip(int.Parse(parts[depth].Substring(hash + 1), CultureInfo.InvariantCulture) - 1).Take(1);
            }
            foreach (var match in matches.ToList())
            {
                var found = depth + 1 == parts.Length ? match : Find(match.Cast<Transform>(), parts, depth + 1);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static IEnumerable<Transform> SceneRoots()
        {
            var roots = Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects());
            return roots.Concat(UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
                .Distinct().Select(g => g.transform);
        }

        /// <summary>Drops the object at one path onto another, as the event system tells the first drop handler up from the target.</summary>
        private void Drag(string from, string to)
        {
            var dragged = Find(from);
            var target = dragged == null ? null : Find(to);
            target?.GetComponentInParent<IDropHandler>()?.OnDrop(new PointerEventData { pointerDrag = dragged });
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
            foreach (var field in go.GetComponentsInChildren<InputField>())
            {
                _output.WriteLine("[Show] " + PathOf(field.transform) + ": " + field.text);
            }
        }

        private static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
