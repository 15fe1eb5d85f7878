/*
 * Holds a shared PlayerPrefs key string whose value matches its field name.
 */
using UnityEngine;

public static class PlayerPrefsKeys{

	public static string INTRO_PLAYED = "INTRO_PLAYED";
}
