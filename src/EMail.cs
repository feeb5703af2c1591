using System;

public static class EMail
{
    /// <summary>
    /// Hands a mail to Configuration.supportMail, whose subject names the app and its version, to
    /// the log as a mailto link (this build has no mail client to open).
    /// </summary>
    public static void SendFix()
    {
        var config = Configuration.Instance;
        string subject = string.Format("{0} {1}", config.applicationNameForDialogs, config.applicationVersion);
        Logger.Log(string.Format("mailto:{0}?subject={1}", config.supportMail, Uri.EscapeDataString(subject)), "MAIL");
    }
}
