// Stand-in for the community PlayerPrefsX helper: a colour kept in PlayerPrefs, one float a
// channel. A colour never saved reads white, which leaves a material as it is.
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetColor(string key, Color color)
    {
        PlayerPrefs.SetFloat(key + "_r", color.r);
        PlayerPrefs.SetFloat(key + "_g", color.g);
        PlayerPrefs.SetFloat(key + "_b", color.b);
        PlayerPrefs.SetFloat(key + "_a", color.a);
    }

    public static Color GetColor(string key)
    {
        return new Color(PlayerPrefs.GetFloat(key + "_r", 1), PlayerPrefs.GetFloat(key + "_g", 1), PlayerPrefs.GetFloat(key + "_b", 1), PlayerPrefs.GetFloat(key + "_a", 1));
    }
}
