/*
 * Converts objects of any type T to and from XML text with XmlSerializer, using UTF-8 in both
 * directions.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
/// <summary>
/// 对象的xml方式 序列化/反序列化
/// </summary>
public class XMlDesSer
{
    /// <summary>
    /// 序列化
    /// </summary>
    public static String XmlSerialize<T>(T obj)
    {
        String xmlString = string.Empty;
        // A new XmlSerializer is built for typeof(T) on each call, so T must be a public type that
        // XmlSerializer accepts, such as one with a parameterless constructor.
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (MemoryStream mem= new MemoryStream())
        {
            serializer.Serialize(mem, obj);
            // The serialized bytes are decoded as UTF-8 only after Serialize has written the whole
            // document.
            xmlString = Encoding.UTF8.GetString(mem.ToArray());
        }
        return xmlString;
    }

    /// <summary>
    /// 反序列化
    /// </summary>
    public static T XmlDeserialize<T>(string xmlString)
    {
        T returnValue = default(T);
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        // The stream is disposed in the finally block, so it is released even when Deserialize
        // throws; the exception still reaches the caller.
        Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlString));
        try
        {
            using (XmlReader reader = XmlReader.Create(stream))
            {
                returnValue = (T)serializer.Deserialize(reader);
            }
        }
        finally
        {
            if (stream != null)
                stream.Dispose();
        }

        return returnValue;
    }
}
