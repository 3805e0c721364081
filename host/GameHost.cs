using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace MiniFootball.Host
{
    /// <summary>
    /// Does Unity's part for the game: builds each scene's objects (SceneBuilders), runs the frame loop and turns
    /// typed commands into input. Commands: wait &lt;seconds&gt;, key &lt;KeyCode&gt; &lt;seconds&gt;,
    /// tap &lt;object path&gt; &lt;method&gt; [argument], show, server off|on (the game server cut off or back), quit.
    /// </summary>
    public class GameHost
    {
        readonly string dataDir;

        /// <summary>The scene builders by scene name; a scene load asks them for that scene's objects.</summary>
        public Dictionary<string, Action> Builders { get; } = SceneBuilders.All();

        /// <summary>False after `quit` or once the game called Application.Quit.</summary>
        public bool Running { get; private set; }

        public GameHost(string dataDir) { this.dataDir = dataDir; }

        /// <summary>The device's id (SystemInfo.deviceUniqueIdentifier, the career's login); null: the engine's default.</summary>
        public string DeviceId { get; set; }

        /// <summary>Resets the engine on the data folder and loads the PreLoader scene; returns what was printed.</summary>
        public string Start() => Capture(() =>
        {
            // Configure comes first, then the optional device id and the scene builder. PreLoader
            // loads last, so the first scene load already finds Build.
            EngineHost.Configure(dataDir);
            if (DeviceId != null) EngineHost.SetDeviceId(DeviceId);
            EngineHost.SceneBuilder = Build;
            // Set before the first load because Frames only steps while Running is true, and Run
            // ignores every command once it is false.
            Running = true;
            EngineHost.LoadScene("PreLoader");
        });

        void Build(string scene)
        {
            // An unknown scene name logs an error instead of throwing.
            if (Builders.TryGetValue(scene, out var build)) build();
            else Debug.LogError("Scene '" + scene + "' couldn't be loaded: no builder for it");
        }

        /// <summary>Runs one command line; returns what was printed meanwhile (it also goes to standard output).</summary>
        public string Execute(string commandLine) => Capture(() => Run(Tokens(commandLine)));

        void Run(List<string> words)
        {
            // An empty line, or any line after quit, does nothing and prints nothing, not even the
            // usage text.
            if (words.Count == 0 || !Running) return;
            switch (words[0])
            {
                // Each case has a guard, so a malformed command such as "wait abc" or "key Space"
                // falls through to default and prints the usage.
                case "wait" when words.Count == 2 && Seconds(words[1], out var wait):
                    Frames(wait);
                    break;
                // KeyCode names are matched case-insensitively, so "space" works as well as
                // "Space".
                case "key" when words.Count == 3 && Enum.TryParse<KeyCode>(words[1], true, out var key) && Seconds(words[2], out var hold):
                    EngineHost.SetKey(key, true);
                    Frames(hold);
                    EngineHost.SetKey(key, false);
                    Frames(0); // the release is seen before the next command
                    break;
                case "tap" when words.Count == 3 || words.Count == 4:
                    Tap(words[1], words[2], words.Count == 4 ? words[3] : null);
                    break;
                case "show":
                    Show();
                    break;
                case "server" when words.Count == 2 && (words[1] == "off" || words[1] == "on"):
                    // "off" sets Unreachable to true and "on" sets it back to false.
                    Parse.ParseClient.Unreachable = words[1] == "off";
                    break;
                case "quit":
                    Running = false;
                    break;
                default:
                    Console.WriteLine("Commands: wait <seconds> | key <KeyCode> <seconds> | tap <object path> <method> [argument] | show | server off|on | quit");
                    break;
            }
        }

        /// <summary>
        /// Parsing uses the invariant culture, so "0.5" reads the same in every locale.
        /// AllowThousands makes "1,000" read as 1000.
        /// </summary>
        static bool Seconds(string s, out double seconds) => double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out seconds);

        void Frames(double seconds)
        {
            // With a FrameTime of 1/60, 0.5 s gives 30 frames. Zero or negative seconds still give
            // one frame. Math.Round rounds halves to even.
            int n = Math.Max(1, (int)Math.Round(seconds / EngineHost.FrameTime));
            for (int i = 0; i < n && Running; i++)
            {
                EngineHost.Step();
                // When the game asks to quit, the remaining frames are skipped.
                if (EngineHost.QuitRequested) Running = false;
            }
        }

        // SendMessage to the object at that path (as a tap on it does), then one frame runs.
        void Tap(string path, string method, string argument)
        {
            var go = Find(path);
            if (go == null) { Console.WriteLine("No object " + path); return; }
            // An object that is inactive in the hierarchy gets no message; only a note is printed.
            if (!go.activeInHierarchy) { Console.WriteLine(path + " is not active"); return; }
            if (argument == null) go.SendMessage(method);
            else go.SendMessage(method, Argument(go, method, argument));
            // One frame runs so that the message's effects are in place before the next command.
            Frames(0);
        }

        // The argument in the type the receiving method takes (int, float, bool, an enum or a string); as typed when it
        // isn't one of that type (the call then fails and is logged, as in Unity).
        static object Argument(GameObject go, string method, string text)
        {
            // This takes the first one-parameter method with that name, searching every component
            // and its base classes, including non-public methods. With several candidates, the
            // component and method order decides which one is used.
            var type = go.GetComponents<MonoBehaviour>().SelectMany(c => Hierarchy(c.GetType()))
                .SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.Name == method && m.GetParameters().Length == 1).Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault();
            // If no such method exists, or it takes a string or object, the text is passed as
            // typed.
            if (type == null || type == typeof(string) || type == typeof(object)) return text;
            // Enums parse case-insensitively. Other types convert with the invariant culture, so
            // "1.5" becomes a float and "true" a bool.
            try { return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException) { return text; }
        }

        /// <summary>
        /// Yields the type itself, then each base type up to System.Object.
        /// </summary>
        static IEnumerable<Type> Hierarchy(Type t) { for (; t != null; t = t.BaseType) yield return t; }

        /// <summary>The object at a Transform path from a root object, e.g. "Canvas/PanelX/ButtonStart".</summary>
        public static GameObject Find(string path)
        {
            // The path splits into at most two parts: "Canvas/A/B" gives "Canvas" and "A/B", and
            // Transform.Find resolves the rest as a path.
            var parts = path.Split(new[] { '/' }, 2);
            // Among roots with the same name, active ones are tried first, and the first root with
            // a match wins. The result is null when none matches.
            return EngineHost.Roots.Where(r => r.name == parts[0]).OrderBy(r => r.activeSelf ? 0 : 1)
                .Select(r => parts.Length == 1 ? r.transform : r.transform.Find(parts[1])).FirstOrDefault(x => x != null)?.gameObject;
        }

        // The screen: the scene, then every active object showing a text, or moved by physics (with its position).
        void Show()
        {
            Console.WriteLine("Scene: " + EngineHost.SceneName);
            foreach (var root in EngineHost.Roots) Show(root.transform, root.name);
        }

        void Show(Transform t, string path)
        {
            // An inactive object hides its whole subtree.
            if (!t.gameObject.activeInHierarchy) return;
            var text = t.GetComponent<Text>();
            // Newlines are escaped so that each text stays on one output line.
            if (text != null && text.isActiveAndEnabled) Console.WriteLine("  " + path + ": " + text.text.Replace("\n", "\\n"));
            var body = t.GetComponent<Rigidbody2D>();
            // Positions print with two decimals in the invariant culture, e.g. "Ball at (1.50,
            // -0.25)".
            if (body != null) Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} at ({1:0.00}, {2:0.00})", path, t.position.x, t.position.y));
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), path + "/" + t.GetChild(i).name);
        }

        // Words split on spaces; "double quotes" keep spaces inside one word.
        static List<string> Tokens(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            // A null line yields no words.
            foreach (var c in line ?? "")
            {
                // A quote counts as content, so "" yields an empty word. Quotes may sit inside a
                // word: a"b c"d gives "ab cd".
                if (c == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(c) && !quoted) { if (any) words.Add(word.ToString()); word.Clear(); any = false; }
                else { word.Append(c); any = true; }
            }
            // The last word has no whitespace after it and is added here.
            if (any) words.Add(word.ToString());
            return words;
        }

        static string Capture(Action action)
        {
            // The previous writer is restored even if the action throws. A nested Capture tees
            // into the outer Tee, so outer captures also see inner output.
            var previous = Console.Out;
            var captured = new StringWriter();
            Console.SetOut(new Tee(previous, captured));
            try { action(); }
            finally { Console.SetOut(previous); }
            return captured.ToString();
        }

        /// <summary>
        /// Only Write(char) and Write(string) are forwarded. Flush flushes only the real output,
        /// because the copy is an in-memory StringWriter.
        /// </summary>
        sealed class Tee : TextWriter
        {
            readonly TextWriter output, copy;
            public Tee(TextWriter output, TextWriter copy) { this.output = output; this.copy = copy; }
            public override Encoding Encoding => output.Encoding;
            public override void Write(char value) { output.Write(value); copy.Write(value); }
            public override void Write(string value) { output.Write(value); copy.Write(value); }
            public override void Flush() => output.Flush();
        }
    }
}
