/// <summary>
/// Lookups in the tag config, a JSON object of named values; IsTagConfigReady must be true first.
/// </summary>
public interface ITagConfigProvider
{
    bool IsTagConfigReady { get; }

    bool TryGetObjectByTag<T>(string key, out T value);

    /// <summary>
    /// Tries "key_locale" first, then "key".
    /// </summary>
    bool TryGetObjectByTag<T>(string key, string locale, out T value);

    /// <summary>
    /// The value, or default(T) when the tag is missing.
    /// </summary>
    T GetObjectByTag<T>(string key);
}
