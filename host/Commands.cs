// The start's commands: show / click / type / drag / call / wait / quit, as a player (or the engine's editor wiring) would act on the running game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Runs one text command at a time against the running engine through EngineHost and writes
    /// results and errors to the given writer. The `shown` list ties the numbers printed by show to
    /// objects, so later click, type and drag commands can name those objects by number.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Settle stops once this many frames in a row pass with EngineHost.Busy false.
        /// </summary>
        const int SettleFrames = 15;
        /// <summary>
        /// Settle never runs more than 3600 frames. At the 30 frames a second that Wait assumes,
        /// that is 120 seconds.
        /// </summary>
        const int MaxFrames = 30 * 120;

        readonly TextWriter output;
        /// <summary>
        /// Objects printed by the last show, in print order: the object printed as [n] sits at
        /// index n-1. Show clears the list, so numbers stay valid only until the next show.
        /// </summary>
        readonly List<GameObject> shown = new List<GameObject>();

        public Commands(TextWriter output) { this.output = output; }

        /// <summary>Runs one command line; false on quit.</summary>
        public bool Execute(string line)
        {
            // The line splits into at most three words, so the third keeps its spaces: "type 4
            // hello world" gives "type", "4" and "hello world". A blank line gives no words and is
            // ignored.
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            try
            {
                // Command names are case-sensitive. A command with a missing argument, such as a
                // bare "click", fails at the array index, and the catch below reports it like any
                // other error.
                switch (words[0])
                {
                    case "quit": return false;
                    case "show": Show(); break;
                    case "click": Click(Resolve(words[1])); break;
                    case "type": Type(Resolve(words[1]), words.Length > 2 ? words[2] : ""); break;
                    case "drag": Drag(Resolve(words[1]), Resolve(words[2])); break;
                    // call takes everything after "call " from the trimmed line, because Call
                    // splits its own target and arguments and must not be held to the three-word
                    // split.
                    case "call": Call(line.Trim().Substring(5).Trim()); break;
                    // With no number, wait runs 2 seconds of frames.
                    case "wait": Wait(words.Length > 1 ? float.Parse(words[1]) : 2f); break;
                    default: output.WriteLine("error: unknown command " + words[0]); break;
                }
            }
            catch (Exception e)
            {
                // Every failure becomes one "error: " line and the loop goes on; only quit makes
                // Execute return false.
                output.WriteLine("error: " + e.Message);
            }
            // Settle also runs after an error, so anything the game logged during a half-finished
            // action still gets printed.
            Settle();
            return true;
        }

        /// <summary>Runs frames until no request or load is under way, then prints what the game logged.</summary>
        public void Settle()
        {
            // idle counts frames in a row that were not busy, and a busy frame resets it to 0. For
            // example, 10 busy frames then quiet ones stop the loop after frame 25 (10 + 15).
            int idle = 0;
            for (int frame = 0; frame < MaxFrames && idle < SettleFrames; frame++)
            {
                EngineHost.Frame();
                idle = EngineHost.Busy ? 0 : idle + 1;
            }
            // The game's log prints only after frames stop, so it comes after any error line from
            // the command.
            foreach (string logged in EngineHost.TakeLog()) output.WriteLine(logged);
        }

        void Wait(float seconds)
        {
            // Frames are counted at 30 a second: wait 1.5 runs 45 frames, and zero or a negative
            // value runs none.
            for (int frame = 0; frame < seconds * 30; frame++) EngineHost.Frame();
        }

        // ---- show ----

        void Show()
        {
            // Numbering starts again at 1 on every show.
            shown.Clear();
            var text = new StringBuilder();
            // Each root is walked depth first, parents before children, with the whole text built
            // before anything is written.
            foreach (GameObject root in EngineHost.Roots()) Show(root, 0, text);
            output.Write(text.ToString());
        }

        void Show(GameObject go, int depth, StringBuilder text)
        {
            // An inactive object, or one not worth showing, is skipped together with its whole
            // subtree. The printed line reads as [n] name (scripts) "text" [click].
            if (!go.activeInHierarchy || !Worth(go)) return;
            shown.Add(go);
            text.Append(' ', depth * 2).Append('[').Append(shown.Count).Append("] ").Append(go.name);
            // Lists MonoBehaviours whose type is not defined in the assembly that defines
            // GameObject.
            var scripts = go.GetComponents<MonoBehaviour>().Where(c => c.GetType().Assembly != typeof(GameObject).Assembly).Select(c => c.GetType().Name).ToList();
            if (scripts.Count > 0) text.Append(" (").Append(string.Join(", ", scripts)).Append(')');
            string value = TextOf(go);
            // Newlines are escaped so each object stays on a single output line.
            if (value != null) text.Append(" \"").Append(value.Replace("\n", "\\n")).Append('"');
            if (Clickable(go)) text.Append(" [click]");
            text.AppendLine();
            foreach (Transform child in go.transform) Show(child.gameObject, depth + 1, text);
        }

        /// <summary>An object is shown when it or something under it has text, can be clicked, has a game script or was made by the game.</summary>
        static bool Worth(GameObject go)
        {
            // Instantiate appends "(Clone)" to copies, which is how objects made at run time are
            // recognised here.
            if (TextOf(go) != null || Clickable(go) || go.name.EndsWith("(Clone)")) return true;
            if (go.GetComponents<MonoBehaviour>().Any(c => c.GetType().Assembly != typeof(GameObject).Assembly)) return true;
            // Children are checked by activeSelf and recursively, so a parent stays when a
            // descendant deep below it has text or a click.
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf && Worth(child.gameObject)) return true;
            return false;
        }

        /// <summary>
        /// An input field's text wins over TMP text, which wins over legacy Text. Null means no
        /// text component at all, as distinct from an empty string.
        /// </summary>
        static string TextOf(GameObject go)
        {
            var input = go.GetComponents<TMP_InputField>().FirstOrDefault();
            if (input != null) return input.text;
            var tmp = go.GetComponents<TMP_Text>().FirstOrDefault();
            if (tmp != null) return tmp.text;
            var label = go.GetComponents<Text>().FirstOrDefault();
            return label?.text;
        }

        static bool Clickable(GameObject go)
        {
            // A Selectable counts only if it is enabled and interactable, whereas click handlers
            // and OnMouse messages count without those checks.
            return go.GetComponents<Selectable>().Any(s => s.isActiveAndEnabled && s.interactable)
                || go.GetComponents<IPointerClickHandler>().Any()
                || MouseMessages.Any(m => EngineHost.HasMessage(go, m));
        }

        /// <summary>
        /// The mouse messages that Clickable tests for and that Click falls back to sending.
        /// </summary>
        static readonly string[] MouseMessages = { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" };

        // ---- acting ----

        void Click(GameObject go)
        {
            // Click tries a Button, then a Toggle, then pointer click handlers, and finally the
            // mouse messages; the first that applies is used.
            Button button = go.GetComponents<Button>().FirstOrDefault();
            Toggle toggle = go.GetComponents<Toggle>().FirstOrDefault();
            var handlers = go.GetComponents<IPointerClickHandler>();
            // An enabled Button that is not interactable stops with an error and does not fall
            // through. A non-interactable Toggle does fall through to the handlers. Each handler
            // gets a fresh PointerEventData. The mouse-message fallback sends all three messages,
            // because ToList runs before Any, and reports an error only if none was received.
            if (button != null && button.isActiveAndEnabled)
            {
                if (!button.interactable) { output.WriteLine("error: " + go.name + " is not interactable"); return; }
                EngineHost.Run(() => button.onClick.Invoke());
            }
            else if (toggle != null && toggle.isActiveAndEnabled && toggle.interactable)
                EngineHost.Run(() => toggle.isOn = !toggle.isOn);
            else if (handlers.Length > 0)
                foreach (IPointerClickHandler handler in handlers)
                    EngineHost.Run(() => handler.OnPointerClick(new PointerEventData()));
            else if (!MouseMessages.Select(m => EngineHost.SendMessage(go, m)).ToList().Any(sent => sent))
                output.WriteLine("error: " + go.name + " cannot be clicked");
        }

        void Type(GameObject go, string text)
        {
            // An input field takes priority over a Dropdown. For a Dropdown the text must be an
            // option index, so "type 7 2" selects option 2 and a non-number fails in int.Parse.
            var input = go.GetComponents<TMP_InputField>().FirstOrDefault();
            var dropdown = go.GetComponents<Dropdown>().FirstOrDefault();
            if (input != null) EngineHost.Run(() => input.Type(text));
            else if (dropdown != null) EngineHost.Run(() => dropdown.value = int.Parse(text));
            else output.WriteLine("error: " + go.name + " has no input field");
        }

        void Drag(GameObject from, GameObject to)
        {
            // One PointerEventData, with pointerDrag set to the source, is shared by every phase,
            // so drop handlers on the target can see what was dragged. The order is begin, one
            // drag, drop on the target, then end on the source.
            var data = new PointerEventData { pointerDrag = from };
            foreach (var h in from.GetComponents<IBeginDragHandler>()) EngineHost.Run(() => h.OnBeginDrag(data));
            foreach (var h in from.GetComponents<IDragHandler>()) EngineHost.Run(() => h.OnDrag(data));
            foreach (var h in to.GetComponents<IDropHandler>()) EngineHost.Run(() => h.OnDrop(data));
            foreach (var h in from.GetComponents<IEndDragHandler>()) EngineHost.Run(() => h.OnEndDrag(data));
        }

        void Call(string text)
        {
            // Arguments split on spaces, so none of them can hold a space. In "call
            // ArmyManager.Save 2", the part before the last dot names the component and the part
            // after it the method.
            string[] words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int dot = words[0].LastIndexOf('.');
            Component target = Live(words[0].Substring(0, dot));
            string name = words[0].Substring(dot + 1);
            string[] args = words.Skip(1).ToArray();
            // Takes the first public instance method GetMethods returns with that name that can
            // take this many arguments. For Foo(int a, int b = 3), both "Foo 1" and "Foo 1 2"
            // match.
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args.Length && m.GetParameters().Count(p => !p.IsOptional) <= args.Length)
                ?? throw new ArgumentException("no public method " + name + " with " + args.Length + " arguments");
            // Parameters with no argument given take their declared default values.
            object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            EngineHost.Run(() =>
            {
                // The reflection wrapper is stripped so that the method's own exception
                // propagates.
                try { method.Invoke(target, values); }
                catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            });
        }

        /// <summary>
        /// Strings pass unchanged and enums parse by member name. Anything else goes through
        /// ChangeType with the invariant culture, so "1.5" reads as 1.5 whatever the machine's
        /// locale.
        /// </summary>
        static object Convert(string value, System.Type type)
        {
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        // ---- naming objects ----

        /// <summary>A number from the last show, or Type.field, each optionally followed by /N for the N-th child.</summary>
        GameObject Resolve(string name)
        {
            // Accepted forms include "3" (the third object of the last show), "3/0/2" (child 0 of
            // it, then that child's child 2) and "ArmyManager.EditSquad/1".
            string[] parts = name.Split('/');
            GameObject go;
            if (int.TryParse(parts[0], out int number))
            {
                // Valid numbers run from 1 to the count of the last show.
                if (number < 1 || number > shown.Count) throw new ArgumentException("no object " + number + " in the last show");
                go = shown[number - 1];
            }
            else
            {
                // The split is at the last dot, so a namespaced type works: "Host.Foo.bar" gives
                // type "Host.Foo" and member "bar".
                int dot = parts[0].LastIndexOf('.');
                if (dot < 0) throw new ArgumentException("name an object as a number or Type.field");
                Component owner = Live(parts[0].Substring(0, dot));
                string member = parts[0].Substring(dot + 1);
                System.Type type = owner.GetType();
                object value = null;
                // DeclaredOnly plus the walk up BaseType finds private members declared in base
                // classes. The search stops at the first level whose value is non-null, and at
                // each level a field is preferred over a property.
                for (System.Type t = type; t != null && value == null; t = t.BaseType)
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    FieldInfo field = t.GetField(member, flags);
                    PropertyInfo property = t.GetProperty(member, flags);
                    value = field != null ? field.GetValue(owner) : property?.GetValue(owner);
                }
                // The member must hold a GameObject or a Component; a Component stands for its
                // GameObject.
                go = value as GameObject ?? (value as Component)?.gameObject
                    ?? throw new ArgumentException(parts[0] + " is not an object");
            }
            // Child indices count from zero, and GetChild throws when one is out of range.
            foreach (string index in parts.Skip(1)) go = go.transform.GetChild(int.Parse(index)).gameObject;
            // Unity's overloaded equality makes a destroyed object compare equal to null, which
            // this check catches.
            if (go == null) throw new ArgumentException(name + " is destroyed");
            return go;
        }

        /// <summary>The live component of a type named by its name, the newest one first.</summary>
        static Component Live(string typeName)
        {
            // Types are searched only in the assembly named "Game" and in the one defining
            // GameObject, matching either the short or the full name. The type must derive from
            // Component, and the first match wins if two share a short name.
            System.Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetName().Name == "Game" || a == typeof(GameObject).Assembly)
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => (t.Name == typeName || t.FullName == typeName) && typeof(Component).IsAssignableFrom(t))
                ?? throw new ArgumentException("no script " + typeName);
            // The last component FindObjectsOfType returns is taken; when there is none, an error
            // is raised.
            return (Component)UnityEngine.Object.FindObjectsOfType(type).LastOrDefault()
                ?? throw new ArgumentException("no live " + typeName);
        }
    }
}
