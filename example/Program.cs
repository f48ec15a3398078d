// The host: plays the Unity player's part. It starts the stand-in server, builds each scene's objects from the scene
// files in example/Scenes through the engine stand-in's scene hook, loads Logo and runs the frame loop, reading typed
// commands between frames (look, click NAME, type NAME TEXT, tap NAME, back, wait SECONDS, quit).
extern alias server;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float FRAME = 1f / 30f;
    static bool fast;
    static bool quit;

    public static int Main(string[] args)
    {
        fast = args.Contains("--fast");
        int port = 5080;
        int i = Array.IndexOf(args, "--port");
        if (i >= 0 && i + 1 < args.Length) port = int.Parse(args[i + 1]);

        server::GameServer.Server server = null;
        if (!args.Contains("--no-server"))
        {
            server = new server::GameServer.Server
            {
                StateFile = Path.Combine(Application.persistentDataPath, "server-state.json"),
                EventsFile = Path.Combine(Application.persistentDataPath, "open-events.json"),
            };
            server.Start(port, FindUp("AssetData"));
            // One clock for the game and its server: the engine's time since the start (the game's own clock counts
            // from the login with it), from where the last start on this data folder left it.
            DateTime begin = DateTime.Now.AddSeconds(server.Store.Ahead);
            server::GameServer.Store.Clock = () => begin.AddSeconds(Time.realtimeSinceStartup);
        }

        SceneManager.buildScenes = Enum.GetNames(typeof(GSceneManager.SCENE_TYPE));
        SceneManager.sceneBuilder = BuildScene;
        SceneManager.LoadScene("Logo");

        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        Settle();
        while (!quit && !Application.quitRequested)
        {
            string command;
            if (fast)
            {
                // Game time passes only when a command asks for it (wait) or while a command settles.
                if (!commands.TryTake(out command, Timeout.Infinite)) break;
            }
            else if (!commands.TryTake(out command, (int)(FRAME * 1000)))
            {
                if (commands.IsCompleted) break;
                Frame();
                continue;
            }
            // A handler's exception is printed, as the frame loop prints one, and the game goes on.
            try { Run(command.Trim()); }
            catch (Exception e) { Console.Error.WriteLine("[exception] " + (e.InnerException ?? e)); }
            Settle();
        }
        EngineLoop.SendApplicationMessage("OnApplicationQuit");
        if (server != null)
        {
            server.Store.Ahead = (server::GameServer.Store.Now - DateTime.Now).TotalSeconds;
            server.Save();
        }
        return 0;
    }

    static string FindUp(string folder)
    {
        for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, folder))) return Path.Combine(d.FullName, folder);
        return null;
    }

    // A scene is a prefab file of the scene's objects; its root object is instantiated into the loading scene.
    static void BuildScene(string name)
    {
        string file = Path.Combine(FindUp("example") ?? ".", "Scenes", name + ".prefab");
        if (!File.Exists(file)) { Console.Error.WriteLine("[host] no scene file " + file); return; }
        GameObject root = UnityEngine.Object.Instantiate(Prefab.Load(file));
        root.name = root.name.Replace("(Clone)", "");
    }

    // One frame; no game time passes while a request to the server is open (the game waits for it with a timeout).
    static void Frame()
    {
        while (WWW.AnyOpen) Thread.Sleep(2);
        EngineLoop.Tick(FRAME);
    }

    static void Settle()
    {
        for (int n = 0; n < 15; n++) Frame();
    }

    static void Run(string command)
    {
        if (command.Length == 0) return;
        string[] parts = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string verb = parts[0].ToLowerInvariant();
        string target = parts.Length > 1 ? parts[1] : "";
        switch (verb)
        {
            case "look": Look(); break;
            case "click": Click(target); break;
            case "type":
                InputField input = Find(target)?.GetComponent<InputField>();
                if (input == null) { Console.WriteLine("no input field " + target); break; }
                input.text = parts.Length > 2 ? parts[2] : "";
                input.onEndEdit.Invoke(input.text);
                break;
            case "tap":
                GameObject tapped = Find(target);
                if (tapped == null) { Console.WriteLine("nothing to tap named " + target); break; }
                Press(tapped);
                // The touch lands on the colliders of the object and of its children, as a ray would.
                foreach (Collider2D hit in tapped.GetComponentsInChildren<Collider2D>())
                {
                    hit.gameObject.SendMessage("OnMouseDown");
                    hit.gameObject.SendMessage("OnMouseUpAsButton");
                }
                break;
            case "back": Input.PressKeyForOneFrame(KeyCode.Escape); break;
            case "wait":
                float seconds = parts.Length > 1 ? float.Parse(target, System.Globalization.CultureInfo.InvariantCulture) : 1f;
                for (float t = 0; t < seconds; t += FRAME) Frame();
                break;
            case "quit": quit = true; break;
            default: Console.WriteLine("commands: look, click NAME, type NAME TEXT, tap NAME, back, wait SECONDS, quit"); break;
        }
    }

    // NAME is an object's name or its path from a root ("Canvas/Popup/OK"); the last active match wins (the top popup).
    // NAME#N picks the N-th match in screen order instead (rows copied from one template share a name).
    // While a popup is open a touch reaches only the top one (the last in screen order), as it covers the screen
    // behind it, unless its prefab lets touches through (a CanvasGroup that does not block raycasts); the device
    // keyboard lies above the game.
    static GameObject Find(string name)
    {
        int n = 0, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
        var all = new System.Collections.Generic.List<GameObject>();
        foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
            all.AddRange(root.GetComponentsInChildren<Transform>().Select(t => t.gameObject));
        GameObject top = all.LastOrDefault(g => g.name.StartsWith("POPUP_") && g.transform.parent?.GetComponent<PopupManager>() != null
                                                && (g.GetComponent<CanvasGroup>() == null || g.GetComponent<CanvasGroup>().blocksRaycasts));
        if (top != null) all = all.Where(g => g.transform.root.name == "keyboard" || Under(g.transform, top.transform)).ToList();
        GameObject[] found = all.Where(g => g.name == name || PathOf(g) == name || PathOf(g).EndsWith("/" + name)).ToArray();
        return n > 0 ? found.ElementAtOrDefault(n - 1) : found.LastOrDefault();
    }

    static bool Under(Transform t, Transform top)
    {
        for (; t != null; t = t.parent) if (t == top) return true;
        return false;
    }

    // A touch goes down at the object's screen point: mouse button 0 for one frame, as a finger's press.
    static void Press(GameObject go)
    {
        Camera camera = go.transform is RectTransform ? null : Camera.current;
        Input.PressMouseForOneFrame(RectTransformUtility.WorldToScreenPoint(camera, go.transform.position));
    }

    static string PathOf(GameObject g)
    {
        string path = g.name;
        for (Transform t = g.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    static void Click(string name)
    {
        GameObject go = Find(name);
        Button button = go?.GetComponent<Button>();
        Toggle toggle = go?.GetComponent<Toggle>();
        if (go != null) Press(go);
        if (button != null) { if (!button.Press()) Console.WriteLine(name + " does not respond"); }
        else if (toggle != null) { if (!toggle.Press()) Console.WriteLine(name + " does not respond"); }
        else Console.WriteLine("no button or toggle " + name);
    }

    // Prints every active object that shows something: texts, buttons, toggles, inputs and sliders, indented by depth;
    // then the world's animated units with the clip each plays, the world objects a touch can reach (tap) and the
    // effects playing on the screen (a touch's, say).
    static void Look()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
            Describe(root.transform, 0, sb);
        foreach (Animator a in UnityEngine.Object.FindObjectsOfType<Animator>())
            if (!(a.transform is RectTransform) && a.GetCurrentAnimatorClipInfo(0).Length > 0)
                sb.Append(a.transform.parent != null ? a.transform.parent.name : a.name).Append(" [").Append(a.GetCurrentAnimatorClipInfo(0)[0].clip.name).Append("]\n");
        foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            if (b.GetComponent<Collider2D>() != null && b.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
                sb.Append(PathOf(b.transform.parent != null ? b.transform.parent.gameObject : b.gameObject)).Append(" [tap]\n");
        foreach (ObjectPlayEnable e in UnityEngine.Object.FindObjectsOfType<ObjectPlayEnable>())
            if (e.transform is RectTransform) sb.Append(PathOf(e.gameObject)).Append(" [effect]\n");
        Console.Write(sb.ToString());
        Console.WriteLine("--");
    }

    static void Describe(Transform t, int depth, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy) return;
        string shown = "";
        if (go.GetComponent<Button>() is Button b && b.enabled) shown += b.interactable ? " [button]" : " [button, off]";
        if (go.GetComponent<Toggle>() is Toggle tg) shown += tg.isOn ? " [toggle: on]" : " [toggle: off]";
        if (go.GetComponent<InputField>() is InputField f) shown += " [input: \"" + f.text + "\"]";
        if (go.GetComponent<Slider>() is Slider s) shown += string.Format(" [slider: {0:0.##}]", s.value);
        if (go.GetComponent<Image>() is Image im && im.sprite != null) shown += " [image: " + im.sprite.name + "]";
        if (go.GetComponent<Text>() is Text x && x.enabled && !string.IsNullOrEmpty(x.text)) shown += " \"" + x.text.Replace("\n", " / ") + "\"";
        if (shown.Length > 0) sb.Append(new string(' ', depth * 2)).Append(go.name).Append(shown).Append('\n');
        for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), shown.Length > 0 ? depth + 1 : depth, sb);
    }
}
