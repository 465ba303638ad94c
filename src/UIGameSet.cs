/*
 * Settings panel for background music and sound effects, with close, return and log-off buttons.
 * Each channel's on/off flag and last nonzero volume live in PlayerPrefs. ShowSettingState copies
 * them onto the sliders and icons, and the slider handlers push the current value to
 * MessageLogic.OnGameSoundSet and save it back. Icon clicks flip a channel by writing its flag and
 * moving its slider, while Show picks the background and the visible buttons from the current
 * scene. Start wires the handlers and hides the panel once; later calls to Start or Show reload
 * the saved state.
 */
using UnityEngine;
using qnHuBaoHuNew;
public class UIGameSet : MonoBehaviour {

    public static UIGameSet Self;

    UISlider soundEffctSlider;//音效
    UISlider backgroundSoundSlider;//背景音

    UISprite soundEffctIcon;//音效图标
    UISprite backgroundSoundIcon;//背景音图标

    GameObject logoffBtn;
    GameObject btnReturn;
    GameObject maskGo;
    GameObject closeGo;
    UISprite bgSprite;

    bool isInit = false;

    /// <summary>
    /// Set when the component is constructed, so Self refers to the latest instance.
    /// </summary>
    private UIGameSet()
    {
        Self = this;
    }

    public void Start()
    {
        if (!isInit)
        {
            isInit = true;
            closeGo = transform.Find("BtnClose").gameObject;
            maskGo = transform.Find("Mask").gameObject;
            logoffBtn = transform.Find("btnLoginOff").gameObject;
            btnReturn = transform.Find("BtnReturn").gameObject;

            bgSprite = transform.FindChild("bg").GetComponent<UISprite>();
            soundEffctSlider = transform.Find("SoundEffect/Slider").GetComponent<UISlider>();
            backgroundSoundSlider = transform.Find("BackgroundSound/Slider").GetComponent<UISlider>();
            soundEffctIcon = transform.Find("SoundEffect/Icon").GetComponent<UISprite>();
            backgroundSoundIcon = transform.Find("BackgroundSound/Icon").GetComponent<UISprite>();

            EventDelegate.Add(soundEffctSlider.onChange, OnSoundEffctSlider);
            EventDelegate.Add(backgroundSoundSlider.onChange, OnBackgroundSoundSlider);



     



            UIEventListener.Get(closeGo).onClick = OnClick;
            UIEventListener.Get(logoffBtn).onClick = OnClick;
            UIEventListener.Get(btnReturn).onClick = OnClick;
            UIEventListener.Get(soundEffctIcon.gameObject).onClick = OnClick;
            UIEventListener.Get(backgroundSoundIcon.gameObject).onClick = OnClick;
            Hide();
        }

        // Runs on every Start call, outside the guard, so the controls follow PlayerPrefs each
        // time.
        ShowSettingState();
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// A channel counts as on only when its flag is exactly 1; its slider then takes the saved
    /// volume, or 0.25 if none was saved. Otherwise the slider goes to 0. The two handler calls at
    /// the end bring the icons and MessageLogic in line with the slider values.
    /// </summary>
    void ShowSettingState()
    {
        //背景音设置
        if (PlayerPrefs.GetInt("IsBackSoundOpen") == 1)
        {
            backgroundSoundIcon.spriteName = "icon_voice2";
            backgroundSoundSlider.value = PlayerPrefs.GetFloat("NIUNIU_BGMUSIC",0.25f);
        }
        else
        {
            backgroundSoundIcon.spriteName = "icon_voice1";
            backgroundSoundSlider.value = 0;//背景音量设置为最低 
        }

     
        //音效设置
        if (PlayerPrefs.GetInt("IsOptSoundOpen") == 1)
        {
            soundEffctIcon.spriteName = "icon_voice2";
            soundEffctSlider.value = PlayerPrefs.GetFloat("NIUNIU_SOUNDEFFECT", 0.25f);
        }
        else
        {
            soundEffctIcon.spriteName = "icon_voice1";
            soundEffctSlider.value = 0;
        }

        OnBackgroundSoundSlider();
        OnSoundEffctSlider();
    }


    public void Hide()
    {
        // The log-off button is turned off on every hide; Show decides again whether it appears.
        logoffBtn.SetActive(false);
        transform.gameObject.SetActive(false);
    }

    public void Show()
    {
        // In the game scene the panel uses the other background at height 328 instead of 427, and
        // leaves out the log-off and return buttons.
        bgSprite.spriteName = UIGlobal.curScene == UIGlobal.CurScene.Game ? "bg_tanchuang03" : "bg_tanchuang01";
        bgSprite.height = UIGlobal.curScene == UIGlobal.CurScene.Game?328:427;

        logoffBtn .SetActive(UIGlobal.curScene != UIGlobal.CurScene.Game);
        btnReturn.SetActive(UIGlobal.curScene != UIGlobal.CurScene.Game);
        ShowSettingState();
        transform.gameObject.SetActive(true);
    }

    #region Button callback
    void OnClick(GameObject go)
    {
        if (go == closeGo)
        {
            Hide();
            SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
        }
        else if (go == maskGo)
        {
            Hide();
        }
        else if (go == logoffBtn)
        {
            Hide();
            SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
                //退出应用
                MessageLogic.instance.LogOff();

                // The login screen is shown here only when the connection is already down after
                // LogOff.
                if (!MessageManage.IsConnected)
                {
                    UIGlobal.ShowLogin();
                }
        }
        else if (go == btnReturn)
        {
            SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
            Hide();
        }
        else if (go == soundEffctIcon.gameObject)
        {
            // The icon's sprite name, not a stored field, tells whether the effects channel is
            // currently on.
            SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
            //音效开关
            if (soundEffctIcon.spriteName == "icon_voice2")
            {
                //当前状态是打开状态，现在需要关闭
                PlayerPrefs.SetInt("IsOptSoundOpen", 0);
                soundEffctSlider.value = 0;
                SoundHelper.Self.OtherSoundEnable = false;
            }
            else
            {
                //当前状态是关闭状态，现在需要打开
                PlayerPrefs.SetInt("IsOptSoundOpen", 1);
                // Turning on restores the last nonzero volume saved by the slider handler, or full
                // volume 1 if none was ever saved.
                if (PlayerPrefs.HasKey("NIUNIU_SOUNDEFFECT"))
                {
                    soundEffctSlider.value = PlayerPrefs.GetFloat("NIUNIU_SOUNDEFFECT");
                }
                else
                {
                    soundEffctSlider.value = 1;
                }
                OnSoundEffctSlider();
                SoundHelper.Self.OtherSoundEnable = true;
            }

        }
        else if (go == backgroundSoundIcon.gameObject)
        {
            SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);//音效
            //背景音乐开关
            if (backgroundSoundIcon.spriteName == "icon_voice2")
            {
                //当前状态是打开状态，现在需要关闭
                PlayerPrefs.SetInt("IsBackSoundOpen", 0);
                backgroundSoundSlider.value = 0;
                SoundHelper.Self.BackSoundEnable = false;
            }
            else
            {
                //当前状态是关闭状态，现在需要打开
                PlayerPrefs.SetInt("IsBackSoundOpen", 1);
                if (PlayerPrefs.HasKey("NIUNIU_BGMUSIC"))
                {
                    backgroundSoundSlider.value = PlayerPrefs.GetFloat("NIUNIU_BGMUSIC");
                }
                else
                {
                    backgroundSoundSlider.value = 1;
                }
                OnBackgroundSoundSlider();
                SoundHelper.Self.BackSoundEnable = true;
            }
        }
   
    }


    #endregion

    #region Slider Call Back
    /// <summary>
    /// Channel 2 is background music here, and OnSoundEffctSlider passes 1 for effects. The volume
    /// is saved only when above 0, so dragging to 0.6 then to 0 keeps 0.6 stored, and switching the
    /// icon back on later restores 0.6.
    /// </summary>
    void OnBackgroundSoundSlider()
    {

        backgroundSoundIcon.spriteName = backgroundSoundSlider.value > 0 ? "icon_voice2" : "icon_voice1";
        MessageLogic.OnGameSoundSet(2, backgroundSoundSlider.value > 0, backgroundSoundSlider.value);

        if (backgroundSoundSlider.value > 0)
        {
            PlayerPrefs.SetFloat("NIUNIU_BGMUSIC", backgroundSoundSlider.value);
            PlayerPrefs.SetInt("IsBackSoundOpen", 1);
        }
    }

    /// <summary>
    /// Works like OnBackgroundSoundSlider, for the effects slider and its own PlayerPrefs keys.
    /// </summary>
    void OnSoundEffctSlider()
    {
        soundEffctIcon.spriteName = soundEffctSlider.value > 0 ? "icon_voice2" : "icon_voice1";
        MessageLogic.OnGameSoundSet(1, soundEffctSlider.value > 0, soundEffctSlider.value);

        if (soundEffctSlider.value > 0)
        {
            PlayerPrefs.SetFloat("NIUNIU_SOUNDEFFECT", soundEffctSlider.value);
            PlayerPrefs.SetInt("IsOptSoundOpen", 1);
        }

    }

    #endregion
}
