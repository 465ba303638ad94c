/*
 * Loads an XML table of error texts from a Resources asset in Start and keeps this object alive
 * across scene loads. The static GetErrorCode overloads then scan the RECORDS children for an
 * element whose Id attribute matches and return its text attribute. The lookups need some
 * instance's Start to have run first.
 */
using UnityEngine;
using System.Xml;
using System;

public class ErrorCode : MonoBehaviour
{
    /// <summary>
    /// Shared parsed table; null until Start runs, so any lookup before then throws.
    /// </summary>
    public static XmlDocument xml;
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        xml = new XmlDocument();
        xml.XmlResolver = null;

        XmlReaderSettings set = new XmlReaderSettings();
        
        set.IgnoreComments = true;//忽略文档里面的注释

        string text = Resources.Load("Chinese/cfg_errorCode").ToString();
        xml.LoadXml(text);//xml文档加载本地xml文件
    }
    public static string GetErrorCode(int id)
    {
        // Linear scan comparing Id as text: id 5 matches Id="5" but not Id="05". The first match
        // wins, and "-2" comes back when none matches.
        XmlNodeList nodeList = xml.SelectSingleNode("RECORDS").ChildNodes;
        foreach (XmlElement xe in nodeList)
        {
            if (xe.GetAttribute("Id").Equals(id.ToString()))
            {
                return xe.GetAttribute("text");
            }
        }
        return "-2";
    }
    public static string GetErrorCode(byte id)
    {
        // Same scan as the int overload, but a miss returns an empty string.
        XmlNodeList nodeList = xml.SelectSingleNode("RECORDS").ChildNodes;
        foreach (XmlElement xe in nodeList)
        {
            if (xe.GetAttribute("Id").Equals(id.ToString()))
            {
                return xe.GetAttribute("text");
            }
        }
        return string.Empty;
    }
    public static string GetErrorCode(string id)
    {
        XmlNodeList nodeList = xml.SelectSingleNode("RECORDS").ChildNodes;
        foreach (XmlElement xe in nodeList)
        {
            // The string is compared exactly, with no trimming and no case folding.
            if (xe.GetAttribute("Id").Equals(id))
            {
                return xe.GetAttribute("text");
            }
        }
        return string.Empty;
    }
}
