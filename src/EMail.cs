using System;
using UnityEngine;

public static class EMail
{
    /// <summary>
    /// Opens a mail to Configuration.supportMail whose subject names the app and its version.
    /// </summary>
    public static void SendFix()
    {
        var config = Configuration.Instance;
        string subject = string.Format("{0} {1}", config.applicationNameForDialogs, config.applicationVersion);
        Application.OpenURL(string.Format("mailto:{0}?subject={1}", config.supportMail, Uri.EscapeDataString(subject)));
    }
}
