/// <summary>
/// Category-tagged log lines over the engine's Debug log; a category is any string, such as the
/// constants below or a literal like "SCENES".
/// </summary>
public static class Logger
{
    public static class Categories
    {
        public const string DATABASE = "DATABASE";
        public const string GA_HANDLER = "GA_HANDLER";
    }

    public static class LogSubsystem
    {
        public const string AD_PLUGINS = "AD_PLUGINS";
        public const string ADVERTIZER = "ADVERTIZER";
    }

    public static void Log(string message, string category)
    {
        UnityEngine.Debug.Log(string.Format("[{0}] {1}", category, message));
    }

    public static void LogError(string message)
    {
        UnityEngine.Debug.LogError(message);
    }

    public static void LogError(string message, string category)
    {
        UnityEngine.Debug.LogError(string.Format("[{0}] {1}", category, message));
    }

    public static void LogFormat(string format, string category, params object[] args)
    {
        Log(string.Format(format, args), category);
    }

    public static void LogErrorFormat(string format, string category, params object[] args)
    {
        LogError(string.Format(format, args), category);
    }
}
