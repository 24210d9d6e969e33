/*
 * Turns one text command into calls on the running scene's UI and returns the line to print.
 * Execute splits off the command word and hands the rest to a handler. Handlers resolve their
 * object with Find, or with Split when a path is followed by an argument, and Widget checks the
 * component before it is touched. Every refusal is thrown as a CommandException and comes back as
 * Execute's result, so a failed command prints its reason and leaves the scene as it was. Pointer
 * gives the screen position that click, drag and tap send with their events, and drag finishes
 * later in a Hold coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// A user's commands, one per line: show, click PATH, type PATH TEXT, toggle PATH on|off, select PATH INDEX,
    /// slide PATH VALUE, drag PATH TARGETPATH, tap PATH, key KEYCODE, quit (wait SECONDS is the caller's: it lets
    /// frames run). PATH is an object's path from its scene root, names joined by "/", or a name unique in the scene.
    /// A wrong command or path says so and changes nothing.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Returns "" for a blank line and the handler's reply otherwise. Only CommandException is
        /// turned into text; any other exception leaves Execute.
        /// </summary>
        public static string Execute(string line)
        {
            // Splits into at most two pieces: for "type Canvas/Form/Name two words" the command is
            // "type" and the rest is "Canvas/Form/Name two words", with its spaces kept for Split
            // to sort out.
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string rest = words.Length > 1 ? words[1] : "";
            try
            {
                // The command word is matched case-sensitively, so "Click" falls through to the
                // unknown-command reply.
                switch (words[0])
                {
                    case "show": return Show();
                    case "click": return Click(Find(rest));
                    case "type": return Type(Split(rest));
                    case "toggle": return Toggle(Split(rest));
                    case "select": return Select(Split(rest));
                    case "slide": return Slide(Split(rest));
                    case "drag": return Drag(Split(rest));
                    case "tap": return Tap(Find(rest));
                    case "key": return Key(rest);
                    case "quit":
                        Application.Quit();
                        return "bye";
                    default: return "unknown command: " + words[0];
                }
            }
            catch (CommandException e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Carries a message meant for the user. Execute catches it for the reply, and Split
        /// catches it while it tries shorter prefixes.
        /// </summary>
        class CommandException : Exception
        {
            public CommandException(string message) : base(message) { }
        }

        #region Paths
        /// <summary>
        /// Builds names from the scene root down, so an object Help under Top under Canvas gives
        /// "Canvas/Top/Help". It recurses once per level of the hierarchy.
        /// </summary>
        public static string PathOf(GameObject go)
        {
            return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
        }

        /// <summary>
        /// Tries the full path first, so an exact path wins even when its last name alone is
        /// ambiguous; when several objects share a path, the first in Engine.Objects order is
        /// taken. Only then does it try a bare name, which must be unique. In the pad scene many
        /// objects are named "Text", so "click Text" is refused and asks for the path.
        /// </summary>
        public static GameObject Find(string path)
        {
            if (path.Length == 0) throw new CommandException("a path is missing");
            List<GameObject> all = Engine.Objects.ToList();
            GameObject exact = all.FirstOrDefault(go => PathOf(go) == path);
            if (exact != null) return exact;
            List<GameObject> named = all.Where(go => go.name == path).ToList();
            if (named.Count == 1) return named[0];
            throw new CommandException(named.Count == 0 ? "no object at " + path : path + " names " + named.Count + " objects: give its path");
        }

        /// <summary>A path and what follows it; the path is the longest prefix that names an object.</summary>
        static (GameObject target, string argument) Split(string rest)
        {
            string[] parts = rest.Split(' ');
            // Tries the longest prefix first and always leaves at least one word for the argument.
            // For "A B C" it tries path "A B" with argument "C", then "A" with "B C". This is what
            // lets names with spaces, such as "Answer 1" or "Lets Go", appear in a path.
            for (int n = parts.Length - 1; n >= 1; n--)
            {
                string path = string.Join(" ", parts.Take(n));
                try
                {
                    // Find's refusal is swallowed here so that the next, shorter prefix can be
                    // tried.
                    return (Find(path), string.Join(" ", parts.Skip(n)));
                }
                catch (CommandException) { }
            }
            // With a single word the loop tries no prefix, so Find runs on that word to report its
            // own message for a missing, unknown or ambiguous path.
            if (parts.Length == 1) Find(parts[0]);
            throw new CommandException("no object at the start of: " + rest);
        }

        /// <summary>
        /// This is the shared check for the widget commands. The object must carry a T, and the
        /// widget must be active and interactable, which is the same test Show marks as "(can't
        /// press)".
        /// </summary>
        static T Widget<T>(GameObject go) where T : Selectable
        {
            var widget = go.GetComponent<T>();
            if (widget == null) throw new CommandException(PathOf(go) + " has no " + typeof(T).Name);
            if (!widget.IsActive() || !widget.IsInteractable()) throw new CommandException(PathOf(go) + " can't be used now");
            return widget;
        }
        #endregion

        #region Commands
        static string Show()
        {
            var text = new StringBuilder();
            // Only root objects start the walk and Describe goes down from each, so every active
            // object is visited once.
            foreach (GameObject go in Engine.Objects.Where(o => o.transform.parent == null))
                Describe(go.transform, text);
            // TrimEnd drops the final line break. A scene with nothing to report gives "", which
            // Program does not print.
            return text.ToString().TrimEnd();
        }

        static void Describe(Transform t, StringBuilder text)
        {
            GameObject go = t.gameObject;
            // An inactive object hides its whole subtree, because its children are not visited
            // either.
            if (!go.activeInHierarchy) return;
            var parts = new List<string>();
            Text label = go.GetComponent<Text>();
            // Line breaks in a label become spaces, so each object stays on one output line.
            if (label != null && label.enabled && label.text.Length > 0) parts.Add("\"" + label.text.Replace("\n", " ") + "\"");
            Image image = go.GetComponent<Image>();
            // Images without a sprite are left out. When the image is a SpriteMultiplier its
            // multiplier is appended, as in "[image Manzana x3]".
            if (image != null && image.enabled && image.sprite != null)
                parts.Add("[image " + image.sprite.name + (image is SpriteMultiplier copies ? " x" + copies.multiplier : "") + "]");
            // An object with several selectables gets one tag for each, in component order. A tag
            // is marked "(can't press)" when its widget is inactive or not interactable. Numbers
            // use the invariant culture, as in "[slider 0.5 of 0..1]".
            foreach (Selectable s in go.GetComponents<Selectable>())
            {
                string state = s.IsActive() && s.IsInteractable() ? "" : " (can't press)";
                if (s is Button) parts.Add("[button" + state + "]");
                else if (s is InputField field) parts.Add("[input \"" + field.text + "\"" + state + "]");
                else if (s is UnityEngine.UI.Toggle toggle) parts.Add("[toggle " + (toggle.isOn ? "on" : "off") + state + "]");
                else if (s is Slider slider) parts.Add("[slider " + slider.value.ToString(CultureInfo.InvariantCulture) + " of " + slider.minValue.ToString(CultureInfo.InvariantCulture) + ".." + slider.maxValue.ToString(CultureInfo.InvariantCulture) + state + "]");
                else if (s is Dropdown dropdown) parts.Add("[dropdown " + dropdown.value + ": " + string.Join(" | ", dropdown.options.Select(o => o.text)) + state + "]");
            }
            // Objects with nothing to report print no line, but their children are still walked.
            if (parts.Count > 0) text.Append(PathOf(go)).Append("  ").AppendLine(string.Join(" ", parts));
            foreach (Transform child in t) Describe(child, text);
        }

        /// <summary>A pointer on the object: a UI object's own position, a 3D object's where a camera that sees it shows it.</summary>
        static PointerEventData Pointer(GameObject go)
        {
            // For a RectTransform the world position is used unchanged as the screen position.
            Vector3 centre = go.transform.position;
            // For any other object, each enabled camera projects the position. The first point
            // that is in front of a camera (z > 0) and inside the screen is taken; when none
            // qualifies, the unprojected position is kept.
            if (!(go.transform is RectTransform))
                centre = UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => c.enabled).Select(c => c.WorldToScreenPoint(centre))
                    .FirstOrDefault(p => p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height, centre);
            // pointerPress is always the object itself, whichever position was found.
            return new PointerEventData(EventSystem.current) { position = new Vector2(centre.x, centre.y), pointerPress = go };
        }

        static string Click(GameObject go)
        {
            // Only a Button or, failing that, a Toggle counts as clickable. The click handler is
            // sent to this object alone and does not bubble to its parents as Tap's does.
            Selectable widget = go.GetComponent<Button>() ?? (Selectable)go.GetComponent<UnityEngine.UI.Toggle>();
            if (widget == null) throw new CommandException(PathOf(go) + " has no button");
            if (!widget.IsActive() || !widget.IsInteractable()) throw new CommandException(PathOf(go) + " can't be pressed now");
            ExecuteEvents.Execute(go, Pointer(go), ExecuteEvents.pointerClickHandler);
            return "clicked " + PathOf(go);
        }

        static string Type((GameObject target, string text) a)
        {
            // Widget refuses a missing, inactive or non-interactable field before any text
            // changes.
            var field = Widget<InputField>(a.target);
            field.ActivateInputField();
            // The whole text is replaced rather than appended to: "type Canvas/Form/Name abc"
            // leaves "abc" whatever was there before.
            field.text = a.text;
            field.DeactivateInputField();
            return "typed into " + PathOf(a.target);
        }

        static string Toggle((GameObject target, string state) a)
        {
            // Only lowercase "on" and "off" are accepted. The path has already been resolved by
            // Split, but the state is checked before the widget.
            if (a.state != "on" && a.state != "off") throw new CommandException("toggle takes on or off");
            // Setting isOn runs the toggle's onValueChanged listeners when the value actually
            // changes.
            Widget<UnityEngine.UI.Toggle>(a.target).isOn = a.state == "on";
            return PathOf(a.target) + " " + a.state;
        }

        static string Select((GameObject target, string index) a)
        {
            var dropdown = Widget<Dropdown>(a.target);
            // Indices are zero-based, so a dropdown with three options takes 0, 1 or 2. "3" or
            // "two" is refused and nothing changes.
            if (!int.TryParse(a.index, out int index) || index < 0 || index >= dropdown.options.Count)
                throw new CommandException("no option " + a.index + " in " + PathOf(a.target));
            dropdown.value = index;
            return PathOf(a.target) + " = " + dropdown.options[index].text;
        }

        static string Slide((GameObject target, string value) a)
        {
            var slider = Widget<Slider>(a.target);
            // The invariant culture makes "0.5" parse the same whatever the machine's locale.
            if (!float.TryParse(a.value, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                throw new CommandException("not a number: " + a.value);
            // Unity's Slider clamps to its range, so the reply reports the value actually stored:
            // slide 5 on a 0..1 slider answers "= 1".
            slider.value = value;
            return PathOf(a.target) + " = " + slider.value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Presses on the object, moves to the target's centre and releases there half a second later, so what
        /// follows the pointer gets there.</summary>
        static string Drag((GameObject source, string targetPath) a)
        {
            // Everything after the source path is the target path, spaces included.
            GameObject target = Find(a.targetPath);
            PointerEventData down = Pointer(a.source), up = Pointer(target);
            // The polled mouse is pressed at the source and then pressed again at the target's
            // position, so it is held over the target.
            Input.PressMouse(down.position);
            Input.PressMouse(up.position);
            // The down event bubbles from the source and the enter event from the target, each to
            // the first handler up its hierarchy. No drag events are sent.
            ExecuteEvents.ExecuteHierarchy(a.source, down, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(target, up, ExecuteEvents.pointerEnterHandler);
            // The release happens half a second later in a coroutine, so the command returns
            // first. A "wait" after a drag lets the release happen before the next command runs.
            var hold = new GameObject("Drag").AddComponent<Hold>();
            hold.StartCoroutine(hold.Release(a.source, up));
            return "dragged " + PathOf(a.source) + " to " + PathOf(target);
        }

        /// <summary>A drag's press held over its target until the release.</summary>
        class Hold : MonoBehaviour
        {
            public IEnumerator Release(GameObject source, PointerEventData up)
            {
                // The wait uses real time, so a paused or slowed timeScale does not delay the
                // release.
                yield return new WaitForSecondsRealtime(0.5f);
                Input.ReleaseMouse(up.position);
                // The source may have been destroyed during the wait. In that case the up event is
                // skipped, but the mouse is still released.
                if (source) ExecuteEvents.ExecuteHierarchy(source, up, ExecuteEvents.pointerUpHandler);
                // The helper object removes itself once the release is done.
                Destroy(gameObject);
            }
        }

        /// <summary>A press and release on the object, as a touch: its pointer handlers (enter, down, up, click, exit) and the mouse
        /// as the game polls it.</summary>
        static string Tap(GameObject go)
        {
            PointerEventData pointer = Pointer(go);
            // Both the press and the release of the polled mouse happen at the same position
            // before any event is sent.
            Input.PressMouse(pointer.position);
            Input.ReleaseMouse(pointer.position);
            // Each event bubbles from this object to the first ancestor that handles it, unlike
            // Click.
            ExecuteEvents.ExecuteHierarchy(go, pointer, ExecuteEvents.pointerEnterHandler);
            ExecuteEvents.ExecuteHierarchy(go, pointer, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(go, pointer, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(go, pointer, ExecuteEvents.pointerClickHandler);
            ExecuteEvents.ExecuteHierarchy(go, pointer, ExecuteEvents.pointerExitHandler);
            return "tapped " + PathOf(go);
        }

        static string Key(string name)
        {
            // Key names match KeyCode case-insensitively, so "space" and "Space" name the same
            // key. The reply uses the enum's own spelling.
            if (!Enum.TryParse(name, true, out KeyCode key)) throw new CommandException("no key " + name);
            Input.PressKey(key);
            return "pressed " + key;
        }
        #endregion
    }
}
