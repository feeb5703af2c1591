using Newtonsoft.Json;
using Symphony.Unity.Common.Networking;

/// <summary>
/// JSON over public fields and properties; parse errors are thrown to the caller.
/// </summary>
public class JSONDataSerializer : IDataSerializer
{
    public string Serialize(object value)
    {
        return JsonConvert.SerializeObject(value);
    }

    public string Serialize(object value, Formatting formatting)
    {
        return JsonConvert.SerializeObject(value, formatting);
    }

    public T Deserialize<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json);
    }
}
