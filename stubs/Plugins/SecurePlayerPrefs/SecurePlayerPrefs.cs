// Stands in for the SecurePlayerPrefs asset (encrypted PlayerPrefs): values are kept through UnityEngine.PlayerPrefs, unencrypted.
using UnityEngine;

namespace SecPlayerPrefs
{
    /// <summary>
    /// Every method forwards to PlayerPrefs. Bools share the int store, so GetBool and GetInt read
    /// the same value under one key.
    /// </summary>
    public static class SecurePlayerPrefs
    {
        public static string GetString(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static float GetFloat(string key)
        {
            return PlayerPrefs.GetFloat(key);
        }

        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        /// <summary>
        /// A bool is kept as the int 1 or 0.
        /// </summary>
        public static bool GetBool(string key, bool defaultValue = false)
        {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
