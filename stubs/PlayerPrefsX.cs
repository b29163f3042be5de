// Replacement for the PlayerPrefsX helper script: a bool stored in PlayerPrefs as the int 1 or 0.
using UnityEngine;

public class PlayerPrefsX
{
    public static bool GetBool(string name)
    {
        return PlayerPrefs.GetInt(name) == 1;
    }
}
