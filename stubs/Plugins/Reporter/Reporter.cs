// Stands in for the Unity Logs Viewer's Reporter: keeps the game's log and shows its last lines on screen.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    private const int SHOWN_LINES = 30;

    [SerializeField] private TextMeshProUGUI _logText;

    private readonly List<string> _lines = new List<string>();

    private void Awake()
    {
        // The viewer stays for the session, like the asset's.
        DontDestroyOnLoad(gameObject);
        Application.logMessageReceived += OnLogMessageReceived;
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= OnLogMessageReceived;
    }

    private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
    {
        _lines.Add(type + ": " + condition);
    }

    /// <summary>
    /// Called from OnGUI: shows the newest lines.
    /// </summary>
    public void OnGUIDraw()
    {
        int first = System.Math.Max(0, _lines.Count - SHOWN_LINES);
        _logText.text = string.Join("\n", _lines.GetRange(first, _lines.Count - first));
    }
}
