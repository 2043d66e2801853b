/*
 * Holds a list of mail strings that Update and Apply never change; both only log a warning in
 * debug mode.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MailData : BaseData
{
    public List<string> mails = new List<string>();

    public override void Update()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
            UnityEngine.Debug.LogWarning("smth went wrong");
    }

    public override void Apply()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
            UnityEngine.Debug.LogWarning("smth went wrong");
    }
}
