// The host example's frame loop and input: does Unity's part for the game's scripts, runs frames and turns a user's
// commands (wait, click, touch, hold, release, key, type, slide, focus, show, quit) into input and events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public class Host
    {
        // A finger that stays on the screen until released.
        class Finger
        {
            public int id;
            public Vector2 position;
            public bool began;
        }

        readonly StringBuilder output = new StringBuilder();
        readonly Dictionary<string, Finger> held = new Dictionary<string, Finger>();
        int nextFinger;
        bool sceneFresh;

        public bool Quit { get; private set; }

        public Host(string dataDir)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string save = Path.GetFullPath(Path.Combine(dataDir, "save"));
            Directory.CreateDirectory(save);
            Application.persistentDataPath = save;
            Engine.Reset();
            Scenes.Register();
            Engine.SceneLoaded += index => { Print("scene " + index + " loaded"); sceneFresh = true; };
            Engine.QuitRequested += () => { Print("Application.Quit"); Quit = true; };
        }

        // Loads the scene and returns what was printed.
        public string Start(int scene)
        {
            Engine.LoadScene(scene);
            return Take();
        }

        // Runs one command line and returns what it printed, the echo first.
        public string Do(string line)
        {
            line = line.Trim();
            Print("> " + line);
            string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : "";
            string rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                Run(command, rest);
            }
            catch (Exception e)
            {
                Print("error: " + e.Message);
            }
            return Take();
        }

        void Run(string command, string rest)
        {
            // As in Unity, a new scene's first frame (its Start calls) runs before any UI event is handled.
            if (sceneFresh && (command == "click" || command == "type" || command == "slide")) Frame(null, null);
            switch (command)
            {
                case "": break;
                case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "click": Click(rest); break;
                case "touch": Tap(rest); break;
                case "hold": Hold(rest); break;
                case "release": Release(rest); break;
                case "key": Frame(null, rest.ToLowerInvariant()); break;
                case "type": Type(rest); break;
                case "slide": Slide(rest); break;
                case "focus": Focus(rest); break;
                case "show": Show(); break;
                case "quit": Quit = true; break;
                default: Print("unknown command " + command); break;
            }
        }

        void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
            for (int i = 0; i < frames && !Quit; i++) Frame(null, null);
        }

        void Click(string path)
        {
            GameObject go = Target(path);
            if (go == null || !go.activeInHierarchy) return;
            Button button = go.GetComponent<Button>();
            if (button != null && button.interactable) button.onClick.Invoke();
        }

        // A finger lands on the object (next frame Began) and lifts (the frame after Ended).
        void Tap(string path)
        {
            GameObject go = Target(path);
            if (go == null) return;
            Vector2 at = ScreenPoint(go);
            int id = nextFinger++;
            Frame(new Touch { fingerId = id, phase = TouchPhase.Began, position = at }, null);
            Frame(new Touch { fingerId = id, phase = TouchPhase.Ended, position = at }, null);
        }

        // The finger lands on the next frame and stays (Stationary) on every later frame until released.
        void Hold(string path)
        {
            GameObject go = Target(path);
            if (go == null) return;
            held[path] = new Finger { id = nextFinger++, position = ScreenPoint(go), began = true };
            Frame(null, null);
        }

        void Release(string path)
        {
            Finger finger;
            if (held.TryGetValue(path, out finger))
                held.Remove(path);
            else
            {
                GameObject go = Target(path);
                if (go == null) return;
                finger = new Finger { id = nextFinger++, position = ScreenPoint(go) };
            }
            Frame(new Touch { fingerId = finger.id, phase = TouchPhase.Ended, position = finger.position }, null);
        }

        // type PATH TEXT: selects the InputField (its select handler, if any), then sets its text.
        void Type(string rest)
        {
            string[] parts = rest.Split(' ', 2);
            GameObject go = Target(parts[0]);
            if (go == null || !go.activeInHierarchy) return;
            InputField field = go.GetComponent<InputField>();
            if (field == null) { Print(parts[0] + " is no InputField"); return; }
            Action select;
            if (Scenes.OnSelect.TryGetValue(go, out select)) select();
            field.text = parts.Length > 1 ? parts[1] : "";
        }

        void Slide(string rest)
        {
            string[] parts = rest.Split(' ', 2);
            GameObject go = Target(parts[0]);
            if (go == null || !go.activeInHierarchy) return;
            float value = float.Parse(parts.Length > 1 ? parts[1] : "", CultureInfo.InvariantCulture);
            Slider slider = go.GetComponent<Slider>();
            Scrollbar scrollbar = go.GetComponent<Scrollbar>();
            if (slider != null && slider.interactable) slider.value = value;
            else if (scrollbar != null && scrollbar.interactable) scrollbar.value = value;
            else if (slider == null && scrollbar == null) Print(parts[0] + " is no Slider or Scrollbar");
        }

        void Focus(string rest)
        {
            bool off = rest == "off";
            if (!off && rest != "on") { Print("focus off|on"); return; }
            Engine.Broadcast("OnApplicationPause", off);
            Engine.Broadcast("OnApplicationFocus", !off);
        }

        void Show()
        {
            GameObject root = Scenes.Root;
            if (root == null || !root.activeInHierarchy) return;
            for (int i = 0; i < root.transform.childCount; i++) Show(root.transform.GetChild(i), "");
        }

        void Show(Transform t, string parentPath)
        {
            if (!t.gameObject.activeInHierarchy) return;
            string path = parentPath + Step(t);
            Button button = t.GetComponent<Button>();
            if (button != null && button.enabled) Print("[" + path + "]" + (button.interactable ? "" : " (off)"));
            Text text = t.GetComponent<Text>();
            if (text != null && text.enabled) Print(path + ": " + Escape(text.text));
            TextMesh mesh = t.GetComponent<TextMesh>();
            if (mesh != null) Print(path + ": " + Escape(mesh.text));
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), path + "/");
        }

        // The object's name in a path: name#k when it is the k-th of several children of that name.
        static string Step(Transform t)
        {
            Transform parent = t.parent;
            if (parent == null) return t.name;
            int k = 0, count = 0;
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform c = parent.GetChild(i);
                if (c.name != t.name) continue;
                count++;
                if (c == t) k = count;
            }
            return count > 1 ? t.name + "#" + k : t.name;
        }

        static string Escape(string s)
        {
            return (s ?? "").Replace("\r", "").Replace("\n", "\\n");
        }

        // Runs one frame with the held fingers, plus one more touch and one key going down if given.
        void Frame(Touch? extra, string key)
        {
            List<Touch> touches = new List<Touch>();
            foreach (Finger f in held.Values)
            {
                touches.Add(new Touch { fingerId = f.id, phase = f.began ? TouchPhase.Began : TouchPhase.Stationary, position = f.position });
                f.began = false;
            }
            if (extra.HasValue) touches.Add(extra.Value);
            Input.SetFrame(touches.ToArray(), key != null ? new[] { key } : null, false, false, Vector3.zero);
            sceneFresh = false;
            Engine.Step();
            Input.SetFrame(null, null, false, false, Vector3.zero);
        }

        // Where a finger on the object lands: its collider's centre, or its position, on the main camera's screen.
        static Vector2 ScreenPoint(GameObject go)
        {
            Collider collider = go.GetComponent<Collider>();
            Vector3 world = collider != null ? collider.bounds.center : go.transform.position;
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            return new Vector2(screen.x, screen.y);
        }

        GameObject Target(string path)
        {
            GameObject go = Find(path);
            if (go == null) Print("no object " + path);
            return go;
        }

        // The object at a path from the scene's root object, e.g. "MenuGUI/Play"; "name#k" is the k-th child of that name.
        public static GameObject Find(string path)
        {
            GameObject root = Scenes.Root;
            if (root == null || string.IsNullOrEmpty(path)) return null;
            Transform t = root.transform;
            foreach (string step in path.Split('/'))
            {
                string name = step;
                int k = 1;
                int hash = step.LastIndexOf('#');
                if (hash > 0 && int.TryParse(step.Substring(hash + 1), out k)) name = step.Substring(0, hash);
                else k = 1;
                Transform next = null;
                for (int i = 0; i < t.childCount && next == null; i++)
                {
                    Transform c = t.GetChild(i);
                    if (c.name == name && --k == 0) next = c;
                }
                if (next == null) return null;
                t = next;
            }
            return t.gameObject;
        }

        void Print(string line)
        {
            output.Append(line).Append('\n');
        }

        string Take()
        {
            string s = output.ToString();
            output.Clear();
            return s;
        }
    }
}
