/*
 * Loads UI strings from the Chinese/gamewords text asset, deserialised from XML into a static
 * GameCHNString; cnString stays null until Init runs.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;


public class GameChineseWords
{
    public static GameCHNString cnString;

    public static void Init()
    {
        TextAsset xmlText = HallResHelper.LoadTexgAsset("Chinese/gamewords");
        cnString = XMlDesSer.XmlDeserialize<GameCHNString>(xmlText.text);
    }
}

public class GameCHNString
{
    public string Is_Logining;
    public string List_View;
    public string Group_View;
    public string Email_Tip;
    public string Phone_Tip;
    public string Possword_Tip;
    public string Net_Delay;
    /// <summary>
    /// Select_All starts as an empty string, while the other fields start null until the
    /// deserialiser fills them.
    /// </summary>
    public string Select_All = String.Empty;

    public GameCHNString()
    {
    }
}
