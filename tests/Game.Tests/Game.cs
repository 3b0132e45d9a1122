using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using com.evvotro.brigde;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the start program does (OneScene through the Unity stand-in), each time from a clean state.
public static class Game
{
    static readonly List<(FieldInfo, object)> statics = new List<(FieldInfo, object)>();

    static Game()
    {
        UnityHost.LogToConsole = false;
        OneScene.Register();
        foreach (Type t in typeof(GameMain).Assembly.GetTypes())
        {
            if (t.Namespace != null || t.ContainsGenericParameters) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral) continue;
                object v = f.GetValue(null);
                statics.Add((f, !f.IsInitOnly ? v : v is IDictionary d ? new Hashtable(d) : v is IList l ? new ArrayList(l) : null));
            }
        }
    }

    // The game's static state as at its first load, readonly tables refilled (Unity keeps it across scene loads, a new process starts clean).
    static void ResetStatics()
    {
        foreach (var (f, v) in statics)
        {
            if (!f.IsInitOnly) f.SetValue(null, v);
            else if (f.GetValue(null) is IDictionary d)
            {
                d.Clear();
                foreach (DictionaryEntry e in (Hashtable)v) d.Add(e.Key, e.Value);
            }
            else if (f.GetValue(null) is IList l && !l.IsFixedSize)
            {
                l.Clear();
                foreach (object o in (ArrayList)v) l.Add(o);
            }
        }
    }

    // A returning player (tutorial over) unless firstRun; setUp runs on the clean state before the scene loads.
    public static GameMain Start(bool firstRun = false, float seconds = 5, Action setUp = null)
    {
        UnityHost.Reset();
        ResetStatics();
        setUp?.Invoke();
        if (!firstRun) PlayerPrefs.SetInt("helpStepNum", (int)HelpManager.HelpState.HelpOver);
        UnityHost.LoadScene("OneScene");
        UnityHost.Run(seconds);
        return GameMain.GetInstance();
    }

    public static string Do(params string[] lines)
    {
        string r = "";
        foreach (string l in lines) r += Program.Run(l) + "\n";
        return r;
    }

    public static int Requests(string route) => UnityBridge.Calls.FindAll(c => c.Route == route).Count;
}
