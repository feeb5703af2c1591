using System.IO;
using System.Xml.Serialization;

/// <summary>
/// One localization text file in the LocalizationData XML shape.
/// </summary>
public class LocalizationFile
{
    public LocalizationFile(TextReader reader)
    {
        Data = (LocalizationData)new XmlSerializer(typeof(LocalizationData)).Deserialize(reader);
    }

    public LocalizationData Data { get; private set; }
}
