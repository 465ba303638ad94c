using UnityEngine;

public class UIDebug : MonoBehaviour
{

    public static UIDebug Self;

    UILabel lbLog;

    /// <summary>
    /// Self is set in the constructor, so it refers to the most recent instance created.
    /// </summary>
    UIDebug()
    {
        Self = this;
    }

    // Use this for initialization
    void Start()
    {
        lbLog = transform.Find("Label").GetComponent<UILabel>();
        Application.RegisterLogCallback(HandleLog);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
    }
}
