/*
 * A feedback panel whose only wired control is the close button. Start caches that button, routes
 * its click to OnClick, which plays the click sound and hides the panel, and hides the panel at
 * first; Show and Hide toggle the whole object.
 */
using UnityEngine;

public class UIFeedback : MonoBehaviour {

    public static UIFeedback Self = null;

    GameObject closeGo;
   

    bool isInit = false;

    /// <summary>
    /// Set when the component is constructed, so Self refers to the latest instance.
    /// </summary>
    private UIFeedback()
    {
        Self = this;
    }

    public void Start()
    {
        if (!isInit)
        {
            isInit = true;
            closeGo = transform.Find("BtnClose").gameObject;
         
            UIEventListener.Get(closeGo).onClick = OnClick;
          
 
            Hide();
        }
    }



    public void Show()
    {
        transform.gameObject.SetActive(true);
    }
    public void Hide()
    {
        StopAllCoroutines();
        transform.gameObject.SetActive(false);
    }

    #region private function
    void OnInputContactChanged()
    {

    }
    void OnInputQuestionChanged()
    {
      
    }

    #endregion

    #region Button callback

    void OnClick(GameObject go)
    {
        if (go == closeGo)
        {
            SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
            Hide();
        }

    }

    #endregion

    void SubmitFeedback()
    {
    }


    /// <summary>
    /// Deselects the input and gives its label a fixed text color.
    /// </summary>
    void SetLostFocus(UIInput input)
    {
        input.isSelected = false;
        input.label.color = new Color32(182, 137, 93, 255);
    }
}
