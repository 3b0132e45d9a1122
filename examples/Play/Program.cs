using System;
using System.Globalization;
using com.evvotro.brigde;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The start: registers and loads OneScene, runs frames and plays the input lines read from standard input.
public static class Program
{
    static int shellSeen;

    public static void Main()
    {
        UnityHost.LogToConsole = false;
        UnityHost.ErrorsToConsole = true;
        OneScene.Register();
        UnityHost.LoadScene("OneScene");
        UnityHost.Step();
        string line;
        while ((line = Console.ReadLine()) != null && !UnityHost.QuitRequested)
        {
            Console.WriteLine(Run(line.Trim()));
        }
    }

    // Plays one input line and answers what it did.
    public static string Run(string line)
    {
        string[] w = line.Split(' ', 2);
        string arg = w.Length > 1 ? w[1] : "";
        switch (w[0])
        {
            case "tap":
                GameObject go = Find(arg);
                bool tapped = go != null && EventSystem.Tap(go);
                UnityHost.Step();
                return tapped ? "tapped " + arg : "nothing to tap at " + arg;
            case "drag":
                EventSystem.EndDrag(Find(arg));
                UnityHost.Step();
                return "";
            case "touch":
            case "move":
                string[] xy = arg.Split(' ');
                float x = float.Parse(xy[0], CultureInfo.InvariantCulture), y = float.Parse(xy[1], CultureInfo.InvariantCulture);
                if (w[0] == "touch") UnityHost.MouseDown(x, y); else UnityHost.MouseMove(x, y);
                UnityHost.Step();
                return "";
            case "up":
                UnityHost.MouseUp();
                UnityHost.Step();
                return "";
            case "key":
                UnityHost.KeyDown(KeyCode.Escape);
                UnityHost.Step();
                return UnityHost.QuitRequested ? "quit" : "";
            case "wait":
                UnityHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return "";
            case "screen":
                return Screen();
            case "day":
                // The player closes the game, the server's clock passes the next midnight, then the player opens the game again (PlayerPrefs stay).
                UnityHost.Broadcast("OnApplicationQuit");
                GameServer.ToNextMidnight();
                UnityHost.Step();
                UnityHost.LoadScene("OneScene");
                UnityHost.Step();
                return "";
            case "shell":
                return Shell();
            default:
                return line == "" ? "" : "unknown command: " + line;
        }
    }

    // The calls the shell received since the last "shell", one a line as "method args", server requests left out.
    static string Shell()
    {
        var sb = new System.Text.StringBuilder();
        shellSeen = Math.Min(shellSeen, UnityBridge.Calls.Count); // a reset empties the list
        for (; shellSeen < UnityBridge.Calls.Count; shellSeen++)
        {
            BridgeCall c = UnityBridge.Calls[shellSeen];
            if (c.Method != "requestNet") sb.Append(c.Method).Append(' ').Append(c.Args).Append('\n');
        }
        return sb.ToString().TrimEnd();
    }

    // The scene object at a path such as "UI2Canvas/SettingUI/closeBtn", without making it.
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        foreach (GameObject root in UnityHost.Roots)
        {
            if (root.name != names[0]) continue;
            Transform t = root.transform;
            for (int i = 1; i < names.Length && t != null; i++)
            {
                Transform next = null;
                foreach (Transform c in t) if (c.name == names[i]) { next = c; break; }
                t = next;
            }
            if (t != null) return t.gameObject;
        }
        return null;
    }

    // Each active text in the scene as "path: text".
    public static string Screen()
    {
        var sb = new System.Text.StringBuilder();
        foreach (GameObject root in UnityHost.Roots) Texts(root.transform, root.name, sb);
        return sb.ToString().TrimEnd();
    }

    static void Texts(Transform t, string path, System.Text.StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        foreach (Text text in t.gameObject.GetComponents<Text>())
            if (text.enabled && !string.IsNullOrEmpty(text.text)) sb.Append(path).Append(": ").Append(text.text.Replace("\n", " ")).Append('\n');
        foreach (Transform c in t) Texts(c, path + "/" + c.name, sb);
    }
}
