namespace Symphony.Unity.Common.Networking
{
    /// <summary>
    /// Turns objects into text and back; JSONDataSerializer is the one in use.
    /// </summary>
    public interface IDataSerializer
    {
        string Serialize(object value);

        T Deserialize<T>(string json);
    }
}
