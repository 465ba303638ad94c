/*
 * Runs the side menu: a toggle button opens or closes a panel holding leave, dismiss and settings
 * buttons, and all four buttons route into one OnClick that picks its action by comparing the
 * clicked object. Update counts down the dismiss cooldown and closes the menu on any left mouse
 * press whose NGUI hovered or selected object is not tagged "Menu". Show, Hide and the clickable
 * setters use references that Start fills, and Start fills them only for the first instance, which
 * becomes Self.
 */
using UnityEngine;

//侧面菜单
public class UIMenu : MonoBehaviour {

    public static UIMenu Self;
    GameObject btnMenu;
    UISprite spMenuArrow;
    GameObject objPanel;
    GameObject btnLeave;
    GameObject btnDismiss;
    GameObject btnSet;
    bool isShow;
    /* 解散按钮冷却时间,点击解散按钮后进入冷却状态.
       界面禁用时重置冷却时间*/
    public float applyCoolDownTime;
    /// <summary>
    /// Cooldown length in seconds, because Update subtracts Time.deltaTime from applyCoolDownTime.
    /// </summary>
    float applyCoolDownDuration = 180f;

    void Start()
    {
        if (Self == null)
        {
            print("UIMenu init");
            Self = this;
            btnMenu = transform.Find("PanelBtns/BtnMenu").gameObject;
            spMenuArrow = Utility.FindChild(btnMenu,"Arrow").GetComponent<UISprite>();
            objPanel = transform.Find("PanelBtns/Bg").gameObject;
            btnLeave = objPanel.transform.Find("BtnLeave").gameObject;
            btnDismiss = objPanel.transform.Find("BtnDismiss").gameObject;
            btnSet = objPanel.transform.Find("BtnSet").gameObject;

            UIEventListener.Get(btnMenu).onClick = OnClick;
            UIEventListener.Get(btnLeave).onClick = OnClick;
            UIEventListener.Get(btnDismiss).onClick = OnClick;
            UIEventListener.Get(btnSet).onClick = OnClick;

            HidePanel();
        }
    }

    void Update()
    {
        // The countdown can end slightly below zero, which is harmless because OnClick only tests
        // for a value above zero.
        if(applyCoolDownTime > 0)
        {
            applyCoolDownTime -= Time.deltaTime;
        }

        if (Input.GetMouseButtonDown(0))
        {
            GameObject go = UICamera.hoveredObject;

            // The selected object is the fallback when nothing is hovered, so a press counts as
            // inside the menu only if one of the two carries the tag.
            if(go == null)
                go = UICamera.selectedObject;

            if (go == null || go.tag != "Menu")
            {
                Hide();
            }
        }
    }

    private void OnClick(GameObject go)
    {
        print(go.name);

        
        
        if (go == btnMenu)
        {
            SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
            print("菜单 isShow:" + isShow);
            if (!isShow)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
        //离开
        else if (go == btnLeave)
        {
            // This relies on the DeskState ordering: any state before D_STATE_GAMEIN sends the
            // 2_108 message instead of the in-game leave request.
            if (Desk.DeskState < DeskState.D_STATE_GAMEIN)
            {
                MessageLogic.SendMsg_2_108();
            }
            else
            {
                //大于等于游戏开始时, 申请离开房间
                MessageLogic.SendMsg_2_11((byte)CMD_ROOM_LEAVE_METHOD.APPLY_CLOSE_ROOM, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
            }
            // The menu closes after either leave request.
            Hide();
        }
        //解散
        else if (go == btnDismiss)
        {
            //发送解散房间请求
            if(applyCoolDownTime > 0)
            {
                // During cooldown the request is refused and the method returns before Hide, so
                // the menu stays open.
                UIMsgBox.ShowMsgBox("[7D2F00FF]解散申请太频繁,请稍后再试[-]");
                return;
            }
            
            // The cooldown starts before the request is sent. A second press within 180 seconds is
            // refused whatever the request's outcome.
            applyCoolDownTime = applyCoolDownDuration;
            MessageLogic.SendMsg_3_72();

            Hide();
        }
        //设置
        else if (go == btnSet)
        {
            UIGameSet.Self.Show();
            Hide();
        }
    }

    public void Show()
    {
        isShow = true;
        // While the menu is open, the arrow is flipped 180 degrees and raised 5 units. Hide puts
        // both back to zero.
        spMenuArrow.transform.localEulerAngles = new Vector3(0, 0, 180);
        spMenuArrow.transform.localPosition = new Vector3(0, 5, 0);
        ShowPanel();
    }

    public void Hide()
    {
        isShow = false;
        spMenuArrow.transform.localEulerAngles = Vector3.zero;
        spMenuArrow.transform.localPosition = Vector3.zero;
        HidePanel();
    }

    public void HideMenuButton()
    {
        btnMenu.SetActive(false);
    }

    public void ShowMenuButton()
    {
        btnMenu.SetActive(true);
    }

    void ShowPanel()
    {
        objPanel.SetActive(true);
    }

    void HidePanel()
    {
        objPanel.SetActive(false);
    }

    public void SetLeaveClickable(bool isClickable)
    {
        // Turning off the collider stops NGUI from delivering clicks, and the 0.2 alpha dims the
        // label. The button must carry both a BoxCollider and a UILabel.
        btnLeave.GetComponent<BoxCollider>().enabled = isClickable;
        btnLeave.GetComponent<UILabel>().alpha = isClickable ? 1f : 0.2f;
    }

    public void SetDismissClickable(bool isClickable)
    {
        btnDismiss.GetComponent<BoxCollider>().enabled = isClickable;
        btnDismiss.GetComponent<UILabel>().alpha = isClickable ? 1f : 0.2f;
    }

    void OnDisable()
    {
        // Disabling the menu clears the cooldown, so dismiss works immediately after the menu is
        // re-enabled.
        applyCoolDownTime = 0;
    }

    void OnGUI()
    {
    }
}
