// The scene that the Unity editor would hold: the roots, the panels with their scripts, and the
// inspector fields the code reads. Children the scripts look up come into being on demand.
using UnityEngine;

public static class Scene
{
    // The login panel's inspector field: 1000-9999 signs a guest in under that fixed number.
    public static int GuestNo;

    public static void Build()
    {
        // Scene roots; ErrorCode keeps its object across loads, so it stands alone.
        GameObject global = new GameObject("Global");
        global.AddComponent<UIGlobal>();
        global.AddComponent<SoundHelper>();
        global.AddComponent<GameRun>();
        global.AddComponent<GameMsg>();
        new GameObject("ErrorCode").AddComponent<ErrorCode>();
        GameObject reciveMsg = new GameObject("UnityReciveMsg");
        reciveMsg.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
        reciveMsg.AddComponent<GameBridge>();

        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        GameObject login = new GameObject("UI_Login");
        login.AddComponent<UILoginView>().testNo = GuestNo;
        login.AddComponent<VersionCtrl>();
        login.transform.Find("Statement").gameObject.SetActive(false);

        GameObject hall = new GameObject("UI_Hall");
        hall.AddComponent<UIHall>();
        // The room list's picture for "no rooms", hidden until a list comes back empty.
        GameObject emptyTip = hall.transform.Find("Center/RoomList/emptyTip").gameObject;
        emptyTip.AddComponent<UISprite>().spriteName = "emptyTip";
        emptyTip.SetActive(false);
        // A press on anything without its panel's tag closes the hall's drop menu, the game menu and
        // the pattern tips, so their own parts carry the tag.
        Tag(hall, "dropMenu", "TopAnchor/Top/menus/BtnMenu", "TopAnchor/Top/menus/Menu/BtnRule",
            "TopAnchor/Top/menus/Menu/Btnkefu", "TopAnchor/Top/menus/Menu/BtnSet", "TopAnchor/Top/menus/Menu/BtnExit");
        Panel<UICreateDesk>(hall);
        Panel<UIJoinDesk>(hall);
        Panel<UIAgent>(hall);
        GameObject report = Panel<UIReport>(hall);
        report.transform.Find("Tips").gameObject.AddComponent<UISprite>().spriteName = "emptyTip";
        GameObject details = Child(report, "Details");
        details.AddComponent<UIDetails>();
        details.SetActive(false);
        Panel<UIMail>(hall);
        Panel<UIShare>(hall);
        Panel<UIRule>(hall);
        Panel<UIFeedback>(hall);

        GameObject game = new GameObject("UIGame");
        UIUserInfo userInfo = Child(game, "UI_UserInfo").AddComponent<UIUserInfo>();
        UIChat chat = Panel<UIChat>(game).GetComponent<UIChat>();
        // UIRubPoker2 starts before UIPoker, so its Hide at start does not open the commit panel.
        UIRubPoker2 rub = Panel<UIRubPoker2>(game).GetComponent<UIRubPoker2>();
        UIPoker poker = Panel<UIPoker>(game).GetComponent<UIPoker>();
        UIChip chip = Panel<UIChip>(game).GetComponent<UIChip>();
        Panel<UIStart>(game);
        Panel<UIGameTips>(game);
        Panel<UITimeCount>(game);
        Panel<UIBet>(game);
        Panel<UIGetBanker>(game);
        Panel<UIGetBanker2>(game);
        Panel<UICommitPoker>(game);
        Panel<BtnRubPoker>(game);
        GameObject dismiss = Panel<UIDismiss>(game);
        // The vote's rows side by side and the quick phrases one under another, all on the screen.
        dismiss.transform.Find("Center/Player").gameObject.AddComponent<UIGrid>().cellWidth = 150;
        UIGrid phraseGrid = chat.transform.Find("PanelTip/ScrollView/Grid").gameObject.AddComponent<UIGrid>();
        phraseGrid.maxPerLine = 1;
        phraseGrid.cellHeight = 60;
        GameObject offline = Panel<UIDisconnection>(game);
        // The status bar's battery gauge.
        Panel<UITopInfo>(game).transform.Find("Right/BatteryBg").gameObject.AddComponent<UISprite>().spriteName = "battery";
        Tag(Panel<UIMenu>(game), "Menu", "PanelBtns/BtnMenu", "PanelBtns/Bg/BtnLeave", "PanelBtns/Bg/BtnDismiss",
            "PanelBtns/Bg/BtnSet");
        GameObject patternTip = Panel<UIPatternTip>(game);
        Tag(patternTip, "PatternTips", "BtnPatternTip", "PanelTip/Tip0", "PanelTip/Tip1");
        // The two multiplier tables: niuniu pays 4x (Tip0) or 3x (Tip1).
        patternTip.transform.Find("PanelTip/Tip0").gameObject.AddComponent<UISprite>().spriteName = "patternTip4x";
        patternTip.transform.Find("PanelTip/Tip1").gameObject.AddComponent<UISprite>().spriteName = "patternTip3x";
        GameObject chat2 = Panel<UIChat2>(game);
        GameObject voice = Panel<UIVoice>(game);
        Panel<UIBg>(game);
        // The replay overlay; its record's coin type stays the default (not the trial coin).
        Panel<GameRecordDetail>(game);

        Panel<UILoading>(global);
        Panel<UIMsgBox>(global);
        Panel<ImageFactory>(global);
        GameObject capture = Panel<UICaptureShare>(global);
        capture.AddComponent<Camera>();
        Panel<UITip>(global).AddComponent<UIPanel>();
        GameObject endCount = Panel<UIEndCount>(global);
        endCount.GetComponent<UIEndCount>().shareCamera = capture.GetComponent<Camera>();
        for (int i = 0; i < 6; i++)
        {
            endCount.transform.Find("Center/Item" + i).gameObject.AddComponent<EndCountItem>();
        }
        Panel<UIPlayerInfo>(global);
        Panel<UIGameSet>(global);
        GameObject shop = Panel<UIShop>(global);
        shop.transform.Find("Content1/ScrollView/Grid").gameObject.AddComponent<UIGrid>().maxPerLine = 3;
        Panel<UIBindAgent>(global);
        Panel<UIBindAgent2>(global);

        // Children whose scripts cache their own children in Awake, or carry inspector fields.
        for (int i = 0; i < 6; i++)
        {
            Transform seat = poker.transform.Find("Player" + i);
            seat.Find("PatternType").gameObject.AddComponent<UIPatternType>();
            for (int j = 0; j < 5; j++)
            {
                Card(seat.Find("Poker/Poker" + j).gameObject);
            }
            userInfo.transform.Find("Player" + i + "/PlayerInfo/WinEffect").gameObject.AddComponent<WinEffect>();
            userInfo.transform.Find("Player" + i + "/PlayerInfo/BankerBg").gameObject.AddComponent<UISprite>().spriteName = "banker";
            userInfo.transform.Find("Player" + i + "/PlayerInfo/BgFinish").gameObject.AddComponent<UISprite>().spriteName = "finish";
            // Only seat 0 holds the sit-down button; the others are never shown.
            userInfo.transform.Find("Seat" + i).gameObject.SetActive(i == 0);
        }
        // The flying banker icon's "<nick> 成为庄家" line.
        userInfo.transform.Find("BankerEffect/BankerTip/Label").gameObject.AddComponent<UILabel>();
        for (int i = 0; i < 5; i++)
        {
            GameObject big = rub.transform.Find("Pokers/PokerBig" + i + "/PokerBig").gameObject;
            big.AddComponent<PkBig>().texFore = big.transform.Find("face").gameObject.AddComponent<UITexture>();
        }

        // What the table's prefabs draw: each seat's vote choice, offline and speaking marks; the chat window's
        // emoji buttons and its phrases (the texts of Resources/Chinese/QuickChat).
        for (int i = 0; i < 6; i++)
        {
            foreach (string opt in new[] { "Agree", "Disagree", "Waiting" })
            {
                Transform mark = dismiss.transform.Find("Center/Player/Player" + i + "/Opt" + opt);
                mark.gameObject.AddComponent<UISprite>().spriteName = "dismiss_" + opt.ToLower();
            }
            offline.transform.Find("Disconnect/Player" + i).gameObject.AddComponent<UISprite>().spriteName = "offline";
            voice.transform.Find("Voice" + i).gameObject.AddComponent<UISprite>().spriteName = "voice";
            GameObject face = Child(chat2.transform.Find("Window/Expressions").gameObject, (i + 1).ToString());
            face.AddComponent<UISprite>().spriteName = "expression" + (i + 1);
        }
        System.Xml.XmlDocument phrases = new System.Xml.XmlDocument();
        phrases.LoadXml(Resources.Load("Chinese/QuickChat").ToString());
        for (int i = 0; i < 10; i++)
        {
            Transform text = chat2.transform.Find("Window/QuickText/DragContent/" + (i + 1) + "/Text");
            text.gameObject.AddComponent<UILabel>().text = phrases.DocumentElement.ChildNodes[i].InnerText;
        }

        // Prefabs held in inspector fields.
        poker.objPokerForClone = Card(Child(prefabs, "Poker"));
        GameObject chipItem = Child(prefabs, "Chip");
        chipItem.AddComponent<UISprite>().spriteName = "chip";
        Child(chipItem, "Label").AddComponent<UILabel>();
        chip.chipForClone = chipItem;
        GameObject gold = Child(prefabs, "Gold");
        gold.AddComponent<UISprite>().spriteName = "gold";
        gold.AddComponent<TweenPosition>();
        gold.AddComponent<TweenScale>();
        gold.AddComponent<TweenAlpha>();
        chip.goldForClone = gold;
        GameObject chatItem = Child(prefabs, "ChatItem");
        Child(chatItem, "Label").AddComponent<UILabel>();
        chat.prefabChatItem = chatItem;
        // A prop for each of the seven prop buttons of the player's details (Item0-Item6).
        userInfo.objRoomItems = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            GameObject item = Child(prefabs, "RoomItem" + i);
            item.AddComponent<UISprite>().spriteName = "item" + i;
            item.AddComponent<UISpriteAnimation>();
            userInfo.objRoomItems[i] = item;
        }
        for (int i = 0; i < 6; i++)
        {
            GameObject face = Child(prefabs, "Expression" + (i + 1));
            face.AddComponent<UISprite>().spriteName = "expression" + (i + 1);
            face.AddComponent<UISpriteAnimation>();
            userInfo.objExpressionItems[i] = face;
        }
    }

    static void Tag(GameObject parent, string tag, params string[] paths)
    {
        foreach (string path in paths)
        {
            parent.transform.Find(path).gameObject.tag = tag;
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static GameObject Panel<T>(GameObject parent) where T : Component
    {
        GameObject go = Child(parent, typeof(T).Name);
        go.AddComponent<T>();
        return go;
    }

    // A card with the sprites its Pk script draws with.
    static GameObject Card(GameObject go)
    {
        Pk pk = go.AddComponent<Pk>();
        pk.tmp_back = Sprite(go, "back");
        pk.tmp_back.spriteName = "PokerBack0";
        pk.tmp_face = Sprite(go, "face");
        pk.tmp_paival = Sprite(go, "paival");
        pk.tmp_dhua = Sprite(go, "dhua");
        pk.tmp_dhua2 = Sprite(go, "dhua2");
        pk.tmp_xhua = Sprite(go, "xhua");
        pk.col = go.AddComponent<BoxCollider>();
        return go;
    }

    static UISprite Sprite(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<UISprite>();
    }
}
