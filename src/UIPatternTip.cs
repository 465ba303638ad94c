/*
 * Shows a pattern tip panel in one of two variants, chosen by the index that SetRate stores. The
 * tip button toggles the panel, and any left mouse press whose hovered or selected NGUI object is
 * not tagged "PatternTips" hides it. Start caches references and hides both variants, but only for
 * the first instance, which becomes Self.
 */
using UnityEngine;

//牌比牌式提示界面
public class UIPatternTip : MonoBehaviour {

    public static UIPatternTip Self;
    GameObject btnShowTip;
    GameObject objPatternTip0;
    GameObject objPatternTip1;
    bool isShow;
    int rateIndex;
    Vector2 normalBtnPosition = new Vector2(-69, 77);
    Vector2 hideBtnPosition = new Vector2(69, 77);

    void Start()
    {
        if (Self == null)
        {
            Self = this;
            btnShowTip = transform.Find("BtnPatternTip").gameObject;
            objPatternTip0 = transform.Find("PanelTip/Tip0").gameObject;
            objPatternTip1 = transform.Find("PanelTip/Tip1").gameObject;

            UIEventListener.Get(btnShowTip).onClick = OnClick;

            objPatternTip0.SetActive(false);
            objPatternTip1.SetActive(false);
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            GameObject go = UICamera.hoveredObject;

            if (go == null)
                go = UICamera.selectedObject;

            // An empty press, or a press on an untagged object, closes the tip.
            if (go == null || go.tag != "PatternTips")
            {
                Hide();
            }
        }
    }

    private void OnClick(GameObject go)
    {
        print(go.name);

        if (go == btnShowTip)
        {
            SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
            if (isShow)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }
    }

    public void Show()
    {
        isShow = true;
        ShowPanel();
    }

    public void Hide()
    {
        isShow = false;
        HidePanel();
    }

    void ShowPanel()
    {
        // Index 0 shows Tip0 and any other value shows Tip1. Calling SetRate while the tip is open
        // changes nothing until the next Show.
        if(rateIndex == 0)
        {
            objPatternTip0.SetActive(true);
        }
        else
        {
            objPatternTip1.SetActive(true);
        }
    }

    void HidePanel()
    {
        // Both variants are cleared so that a variant shown under an earlier index does not
        // linger.
        objPatternTip0.SetActive(false);
        objPatternTip1.SetActive(false);
    }

    public void SetRate(int index)
    {
        rateIndex = index;
    }
}
