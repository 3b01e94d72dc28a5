/*
 * Copies every Unity log message into a UI text label while enabled, keeping only the latest
 * message and stack trace in public fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDebugManager : MonoBehaviour
{
    public Text LogLable;

    public string output = string.Empty;
    public string stack = string.Empty;
    void Start()
    {
    }

    void OnEnable()
    {
        // Subscribed and unsubscribed in pairs, so a disabled component receives no log messages.
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        output = logString;
        stack = stackTrace;
        // Appends, so the label grows by one line for each message logged.
        LogLable.text += " \n " + logString;
    }

    private void OnDestroy()
    {
    }
}
