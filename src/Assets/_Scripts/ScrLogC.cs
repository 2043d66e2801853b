/*
 * On-screen log overlay, kept active only in debug mode or for the Dev bundle version. While
 * enabled, it appends every Unity log message to a queue and redraws the full text.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class ScrLogC : MonoBehaviour
{
    private string myLog;
    private Queue myLogQueue = new Queue();
    public TMP_Text Text;

    void Awake()
    {
        // Deactivating the object here keeps OnEnable from running, so no log handler is
        // subscribed in other builds.
        gameObject.SetActive(ResourceManager.GetGeneralSettings().DebugMode ||
                             ResourceManager.GetGeneralSettings().MajorBundleVersion ==
                             GeneralSettings.EMajorBundleVersion.Dev);
    }

    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        Text.text = "";
        myLog = logString;
        string newString = "\n [" + type + "] : " + myLog;
        myLogQueue.Enqueue(newString);
        // Exceptions add their stack trace as a separate queue entry.
        if (type == LogType.Exception)
        {
            newString = "\n" + stackTrace;
            myLogQueue.Enqueue(newString);
        }

        myLog = string.Empty;
        // Nothing is ever dequeued, so the rebuilt text holds every message received while the
        // object was enabled.
        foreach (string s in myLogQueue)
        {
            myLog += s;
        }

        Text.text = myLog;
    }
}
