/// <summary>
/// Routes every read, write and Save through one IPersistance chosen on first use. The Hybrid game
/// type gets HybridPersistance.Create, and any other game type gets PlayerPrefsPersistance.
/// RefreshData applies only to Hybrid: it reloads the saved data and swaps it in when its contents
/// differ, returning true; otherwise the current store stays and the result is false.
/// </summary>
public static class PersistenceManager
{
    private static IPersistance persistance;

    static PersistenceManager()
    {
        if (Configuration.Instance.gameType == GameType.Hybrid)
        {
            persistance = HybridPersistance.Create();
        }
        else
        {
            persistance = new PlayerPrefsPersistance();
        }
    }

    public static float GetFloat(string key, float defaultValue)
    {
        return persistance.GetFloat(key, defaultValue);
    }

    /// <summary>
    /// Int is the only getter with an optional default, 0 when omitted.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0)
    {
        return persistance.GetInt(key, defaultValue);
    }

    public static string GetString(string key, string defaultValue)
    {
        return persistance.GetString(key, defaultValue);
    }

    public static bool RefreshData()
    {
        if (Configuration.Instance.gameType == GameType.Hybrid)
        {
            var hybridPersistance = HybridPersistance.Create();
            if (!persistance.Equals(hybridPersistance))
            {
                persistance = hybridPersistance;
                return true;
            }
        }
        return false;
    }

    public static void Save()
    {
        persistance.Save();
    }

    public static void SetFloat(string key, float value)
    {
        persistance.SetFloat(key, value);
    }

    public static void SetInt(string key, int value)
    {
        persistance.SetInt(key, value);
    }

    public static void SetString(string key, string value)
    {
        persistance.SetString(key, value);
    }
}
