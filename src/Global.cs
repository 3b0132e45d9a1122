/*
 * Holds a lazily created shared Global, a fixed language value, and a Debug.Log wrapper.
 */
using UnityEngine;

public class Global {

	static Global instance = null;

    public static Global GetInstance() {
        // Created on first call, then reused.
        if (null == instance) {
            instance = new Global();
        }
        return instance;
    }

	static string language = "china";

	public static string GetLanguage() {
		return language;
	}

	public static void Log(string s) {
        Debug.Log(s);
    }
}
