/*
 * Drives the loaded scene from text commands and reports what a player would see change. Start
 * subscribes to engine reports, loads the scene, runs SettleTime and prints the first screen. Each
 * later Execute runs one command, then SettleTime, then prints. Printing is a diff: Snapshot
 * flattens the live tree into path-keyed entries, and PrintChanges prints those that differ from
 * the previous snapshot in _shown, then keeps the new one. AllObjects and Resolve use the same
 * Name[i] suffix for same-named siblings, so a printed path can be fed back to tap or type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// A player's session on the main scene: takes typed commands (tap PATH, type PATH TEXT,
    /// wait SECONDS, quit), runs a short while of frames after each, and prints what changed for the
    /// player: texts (path: text), images and bar fills, objects shown or hidden, and the stand-ins' reports.
    /// </summary>
    public class Session
    {
        /// <summary>Simulated seconds run after each command so animations settle.</summary>
        public const float SettleTime = 0.5f;

        readonly TextWriter _output;
        /// <summary>
        /// Previous snapshot; empty before Start, so the first PrintChanges treats every entry as
        /// new.
        /// </summary>
        Dictionary<string, string> _shown = new Dictionary<string, string>();

        public Session(TextWriter output)
        {
            _output = output;
        }

        /// <summary>Loads the main scene and prints the first screen.</summary>
        public void Start()
        {
            // Subscribed before loading, so reports raised while the scene loads are printed too.
            Engine.Reported += line => _output.WriteLine("* " + line);
            MainScene.Load();
            Engine.RunFor(SettleTime);
            PrintChanges();
        }

        /// <summary>Runs one command; false once the game has quit.</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            // Splits at the first space only; for "type Path 250" the command is "type" and the
            // argument is "Path 250", which is split again below so text may keep spaces.
            var parts = line.Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "tap":
                    // A path that resolves to nothing, or to an object without a Button, gives the
                    // same message.
                    var button = Resolve(argument) == null ? null : Resolve(argument).GetComponent<Button>();
                    if (button == null) _output.WriteLine("no button at " + argument);
                    else if (!Engine.Tap(button)) _output.WriteLine("(tap ignored: " + argument + ")");
                    break;
                case "type":
                    var typed = argument.Split(new[] { ' ' }, 2);
                    var field = Resolve(typed[0]) == null ? null : Resolve(typed[0]).GetComponent<InputField>();
                    if (field == null) _output.WriteLine("no input field at " + typed[0]);
                    else field.text = typed.Length > 1 ? typed[1] : "";
                    break;
                case "wait":
                    float seconds;
                    // Invariant culture, so "1.5" parses on every machine and "1,5" is rejected.
                    if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) _output.WriteLine("wait needs seconds");
                    else Engine.RunFor(seconds);
                    break;
                case "quit":
                    Quit();
                    // Returns before settling, so no frames run after quit.
                    return false;
                default:
                    _output.WriteLine("unknown command: " + parts[0] + " (tap PATH, type PATH TEXT, wait SECONDS, quit)");
                    // Unknown commands return early, so no time passes and nothing is printed.
                    return true;
            }
            // Reached by tap, type and wait, including a tap or type whose path failed, so time
            // still advances for those.
            Engine.RunFor(SettleTime);
            PrintChanges();
            return true;
        }

        public void Quit()
        {
            Engine.Quit();
            _output.WriteLine("quit: saved to " + PlayerPrefs.FilePath);
        }

        /// <summary>A path from a root ("Canvas/Container/..."), where "Name[i]" picks the i-th of
        /// same-named siblings; else the one object whose path ends with it.</summary>
        public static GameObject Resolve(string path)
        {
            // Walks from the roots one segment at a time; if any segment misses, it falls back to
            // matching the whole path as a suffix. "JobButton/Content/Text" misses at the root
            // level but ends exactly one full path; a suffix that matches two objects returns
            // null.
            var parts = path.Trim('/').Split('/');
            IEnumerable<Transform> level = Engine.Roots.Select(r => r.transform);
            Transform current = null;
            foreach (var part in parts)
            {
                current = Pick(level, part);
                if (current == null) break;
                level = current.children();
            }
            if (current != null) return current.gameObject;
            var matches = AllObjects().Where(p => p.Key == path || p.Key.EndsWith("/" + path)).ToList();
            return matches.Count == 1 ? matches[0].Value : null;
        }

        static Transform Pick(IEnumerable<Transform> candidates, string part)
        {
            int index = 0;
            var open = part.LastIndexOf('[');
            // "Item[2]" becomes name "Item" with index 2, the third same-named sibling; a
            // non-numeric index keeps the brackets as part of the name, and an index past the end
            // yields null.
            if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
            {
                part = part.Substring(0, open);
            }
            return candidates.Where(t => t.gameObject.name == part).Skip(index).FirstOrDefault();
        }

        /// <summary>Every object in the scene with its path, depth first.</summary>
        static IEnumerable<KeyValuePair<string, GameObject>> AllObjects()
        {
            var stack = new Stack<KeyValuePair<string, Transform>>();
            // Roots and children are pushed in reverse so they pop in order, giving a depth-first
            // walk with each parent listed before its children.
            foreach (var root in Engine.Roots.Reverse()) stack.Push(new KeyValuePair<string, Transform>(root.name, root.transform));
            while (stack.Count > 0)
            {
                var item = stack.Pop();
                yield return new KeyValuePair<string, GameObject>(item.Key, item.Value.gameObject);
                var children = item.Value.children().ToList();
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    var name = children[i].gameObject.name;
                    var same = children.Where(c => c.gameObject.name == name).ToList();
                    // Suffixes are added only when a name repeats among siblings; three children
                    // named A become A[0], A[1] and A[2], matching Pick's index.
                    if (same.Count > 1) name += "[" + same.IndexOf(children[i]) + "]";
                    stack.Push(new KeyValuePair<string, Transform>(item.Key + "/" + name, children[i]));
                }
            }
        }

        /// <summary>What the player sees now: shown objects, their texts, images and bar fills.</summary>
        public static Dictionary<string, string> Snapshot()
        {
            var seen = new Dictionary<string, string>();
            foreach (var pair in AllObjects())
            {
                var go = pair.Value;
                var parent = go.transform.parent;
                // Under an inactive ancestor an object gets no entry at all, so a hidden panel
                // reports only its own state, not its children's.
                if (parent != null && !parent.gameObject.activeInHierarchy) continue;
                var group = go.GetComponent<CanvasGroup>();
                // An active object counts as hidden when its CanvasGroup alpha is below 0.5.
                bool shown = go.activeSelf && (group == null || group.alpha >= 0.5f);
                seen[pair.Key + " #shown"] = shown ? "shown" : "hidden";
                if (!go.activeInHierarchy) continue;
                var text = go.GetComponent<Text>();
                if (text != null && !string.IsNullOrEmpty(text.text)) seen[pair.Key] = text.text;
                var image = go.GetComponent<Image>();
                if (image != null && image.sprite != null) seen[pair.Key + " #sprite"] = "[" + image.sprite.name + "]";
                // Only objects named "Fill" report a fill; a fillAmount of 0.426 prints as "43%".
                if (image != null && go.name == "Fill") seen[pair.Key + " #fill"] = string.Format(CultureInfo.InvariantCulture, "{0:0}%", image.fillAmount * 100);
            }
            return seen;
        }

        public void PrintChanges()
        {
            var now = Snapshot();
            foreach (var pair in now)
            {
                string before;
                _shown.TryGetValue(pair.Key, out before);
                // Only keys present now are checked, so entries that vanish (texts inside a panel
                // just hidden) print nothing; the panel's own hidden line covers them.
                if (before == pair.Value) continue;
                if (pair.Key.EndsWith(" #shown"))
                {
                    var path = pair.Key.Replace(" #shown", "");
                    // On the first screen only the shown panels (those with a CanvasGroup) are listed.
                    if (before != null || (pair.Value == "shown" && Resolve(path).GetComponent<CanvasGroup>() != null)) _output.WriteLine(pair.Value + ": " + path);
                }
                else if (pair.Key.EndsWith(" #fill") || pair.Key.EndsWith(" #sprite")) _output.WriteLine(pair.Key.Substring(0, pair.Key.LastIndexOf(" #")) + ": " + pair.Value);
                else _output.WriteLine(pair.Key + ": " + pair.Value.Replace("\n", " | "));
            }
            _shown = now;
        }
    }

    static class TransformExtensions
    {
        public static IEnumerable<Transform> children(this Transform transform)
        {
            // A Transform enumerates its direct children, so this yields one level only.
            return transform.Cast<Transform>();
        }
    }
}
