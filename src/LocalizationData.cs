/*
 * Maps a localization XML document for XmlSerializer: a main root holding Group elements, each
 * with record elements. Each record carries key, text and prefab child elements and an audio
 * attribute.
 */
using System.Xml.Serialization;


[System.Serializable]
[XmlRoot("main")]
public class LocalizationData
{
    /// <summary>
    /// Placing XmlElement on the array makes Group elements repeat directly under main, with no
    /// wrapping element.
    /// </summary>
    [XmlElement("Group",Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Group[] Groups { get; set; }

    public class Group
    {
        [XmlElement("record",Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Record[] Records { get; set; }

        [System.Serializable]
        [XmlType(AnonymousType = true)]
        public class Record
        {

            [XmlElement("key", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
            public string Key { get; set; }
            [XmlElement("text", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
            public string TextValue { get; set; }
            [XmlElement("prefab", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
            public string Prefab { get; set; }
            [XmlAttribute("audio")]
            public string Audio { get; set; }
        }
    }
}
