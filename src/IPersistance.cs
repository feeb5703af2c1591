/// <summary>
/// Typed key-value store behind PersistenceManager; writes are kept until Save.
/// </summary>
public interface IPersistance
{
    float GetFloat(string key, float defaultValue);
    int GetInt(string key, int defaultValue);
    string GetString(string key, string defaultValue);

    void SetFloat(string key, float value);
    void SetInt(string key, int value);
    void SetString(string key, string value);

    void Save();
}
