/*
 * Collects Unity log messages into a static list and writes them to a UTF-8 text file under the
 * persistent data path when left Ctrl, left Shift and L are pressed together or the on-screen
 * button is clicked. Only the first instance to start subscribes to Application.logMessageReceived
 * and becomes Instance. The static Log method keeps a separate short rolling list of comma-joined
 * values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public class OutputLogOnMobile : MonoBehaviour
{
    public static OutputLogOnMobile Instance;
    private static List<string> mLines = new List<string>();
    private static List<string> mWriteTxt = new List<string>();
    private static string outpath;
    private string logName = "/nn_Log_";
    void Start ()
    {
        // A later instance returns here without subscribing, so each message is captured once.
        if (Instance != null)
        {
            return;
        }
        Application.logMessageReceived += HandleLog;
        if (Instance == null)
        {
            Instance = this;
        }
    }
    void OnDestroy ()
    {
        Application.logMessageReceived -= HandleLog;
    }
    void Update ()
    {
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftControl))
        {
            if (Input.GetKeyDown(KeyCode.L))
                 saveLog();
        }
    }
    void HandleLog (string logString, string stackTrace, LogType type)
    {
        // Any type other than a plain Log, such as warnings, errors and exceptions, adds its stack
        // trace as a second line; the minutes:seconds stamp carries no hour.
        if (type != LogType.Log)
        {
             mWriteTxt.Add(System.DateTime.Now.ToString("mm:ss:ffff") + ">>>> "+logString);
             mWriteTxt.Add("stackTrace>>>> " +  stackTrace);
        }
        else
        {
            mWriteTxt.Add(System.DateTime.Now.ToString("mm:ss:ffff") + ">>>> "+logString);
        }
    }
    public static void Log (params object[] objs)
    {

        string text = string.Empty;
        for (int i = 0; i < objs.Length; ++i)
        {
            if (i == 0) text += objs[i].ToString();
            else text += ", " + objs[i].ToString();
        }

        if (Application.isPlaying)
        {
            // Removing before adding caps the list at 21 entries.
            if (mLines.Count > 20) mLines.RemoveAt(0);
            mLines.Add(text);
        }
    }

    private void OnGUI ()
    {
        if (GUI.Button(new Rect(0, 100, 100, 40), "保存日记"))
        {
           saveLog();
        }
        if (GUI.Button(new Rect(0, 150, 80, 30), "测试重连"))
        {
			MessageManage.CloseSocket();
        }
    }

    private void saveLog ()
    {
        string roleCode = "niuniulog";
        if (!string.IsNullOrEmpty(MessageLogic.MyGameInfo.userid))
        {
            roleCode = MessageLogic.MyGameInfo.userid;      
        }
        if (!string.IsNullOrEmpty(roleCode))
        {

            outpath = Application.persistentDataPath + "/NiuNiuLog_" + roleCode + ".txt";

            using (StreamWriter writer = new StreamWriter(outpath, false, Encoding.UTF8))
            {
                // The list is never cleared, so each save rewrites the whole file with every line
                // captured since subscription.
                mWriteTxt.ForEach(t => 
                    { 
                        writer.WriteLine(t);
                    } );
                               
            }
            UIMsgBox.ShowMsgBox("日记已经保存到此目录: " + outpath);
        }
    }
}
