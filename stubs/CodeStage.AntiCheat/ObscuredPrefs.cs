// Stand-in for the anti-cheat package's ObscuredPrefs: GetInt and SetInt, stored straight through
// PlayerPrefs (no encryption).
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    }
}
