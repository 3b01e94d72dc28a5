// Scene 1 "Menu": the main menu, its windows and panels, the menu's services and the test panels.
using System;
using System.Collections.Generic;
using NS_Systems.IAP;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

static partial class Scenes
{
    /// <summary>
    /// Builds the main menu: its services, the cat and the main buttons, the achievements badge and
    /// the share buttons. It then passes the canvas to one builder per panel or window, in a fixed
    /// order. The options builder also takes the menu manager, since both the manager and the
    /// options panel keep the options button.
    /// </summary>
    public static void Menu()
    {
        // Services of this scene (the IAP system starts in Start, after the shop window has subscribed).
        Add<UnityIAPSystem>(Obj("UnityIAPSystem"));
        Add<AdvertiseService>(Obj("AdvertiseService"));
        Add<EventManager>(Obj("EventManager"));
        // The sound manager waits 5 between clips and starts with one clip named BirdsSound.
        var sound = Add<SoundManager>(Obj("SoundManager"));
        sound.timeBetweenClips = 5f;
        sound.clips.Add(new AudioClip { name = "BirdsSound" });
        // The background carries both the accelerometer component and a SpriteRenderer on the same
        // object.
        Add<FonAxelerometr>(Obj("Background")).gameObject.AddComponent<SpriteRenderer>();

        var canvas = Ui("Canvas", null, Screen.width / 2f, Screen.height / 2f);
        var menu = Add<MenuManager>(Obj("MenuManager"));

        // The cat (tap to play) and the main buttons.
        menu.Cat = Ui("Cat", canvas, 0, -200).gameObject;
        menu.Cat.AddComponent<Animator>();
        menu.CatButton = Btn("CatButton", menu.Cat.transform);
        var main = Ui("MainButtons", canvas, 0, -500);
        menu.Tutorial = Btn("Tutorial", main);
        // The menu keeps the tutorial button both as a Button and as its GameObject.
        menu.ButtonTutorial = menu.Tutorial.gameObject;
        Set(menu, "CostumesButton", Btn("CostumesButton", main));
        var achButton = Btn("AchievementsButton", main);
        Set(menu, "AchievementsButton", achButton);
        Set(menu, "ShopButton", Btn("ShopButton", main));
        // The achievements button also carries a badge naming the achievements window. Its
        // notification image holds a message component that waits 3.
        var badge = Add<UIMainMenuButton>(achButton.gameObject);
        Set(badge, "MyWindow", MenuManager.UIWindowType.Achievents);
        var note = Img("NotificationImage", achButton.transform);
        Set(badge, "NotificationImage", note);
        Add<MessageAchivements>(note.gameObject).WaitTime = 3f;

        // Share buttons (the editor wires each to its ShareService call).
        menu.GroupNetButton = Ui("GroupNetButton", canvas, 300, -500).gameObject;
        var share = Add<ShareService>(menu.GroupNetButton);
        // One text is shared by all four share buttons. The last one calls a static method, while
        // the other three go through the ShareService instance on the group object.
        const string shareText = "Come and catch the eggs with me!";
        Btn("ShareFB", menu.GroupNetButton.transform).onClick.AddListener(() => share.ShareFB(shareText));
        Btn("ShareTW", menu.GroupNetButton.transform).onClick.AddListener(() => share.ShareTW(shareText));
        Btn("ShareGooglePlus", menu.GroupNetButton.transform).onClick.AddListener(() => share.ShareGooglePlus(shareText));
        Btn("ShareVK", menu.GroupNetButton.transform).onClick.AddListener(() => ShareService.ShareVK(shareText));
        menu.IsGroupNetButton = true;

        // The builders run in this order; the last two both add to the canvas after everything
        // above.
        MenuOptions(canvas, menu);
        MenuCurrency(canvas);
        MenuBoosters(canvas);
        MenuCostumes(canvas);
        MenuShop(canvas);
        MenuAchievements(canvas);
        MenuTestPanels(canvas);
    }

    static void MenuOptions(Transform canvas, MenuManager menu)
    {
        var panel = Ui("OptionsPanel", canvas, -300, 550);
        var options = Add<UIOptionsPanel>(panel.gameObject);
        var optionsButton = Btn("OptionsButton", panel);
        Set(menu, "OptionsButton", optionsButton);
        // The options button is held by both the menu manager and the options panel.
        Set(options, "OptionsButton", optionsButton);
        // The options list unrolls under its button (UIScrollButton, wired by the editor).
        var scroll = Add<UIScrollButton>(panel.gameObject);
        scroll.Vertical = Add<VerticalLayoutGroup>(Ui("Vertical", panel).gameObject);
        // Negative spacing makes neighbouring buttons overlap by 27.5 in the vertical group.
        scroll.Vertical.spacing = -27.5f;
        scroll.Velocity = 5f;
        scroll.grids = new List<Transform>();
        // Each of the four buttons is set on the options panel under the same name, starts hidden,
        // and joins the scroll's grids in this order.
        foreach (var field in new[] { "SoundButton", "MusicButton", "FBButton", "TWButton" })
        {
            var b = Btn(field, scroll.Vertical.transform);
            Set(options, field, b);
            b.gameObject.SetActive(false);
            scroll.grids.Add(b.transform);
        }
        // Unlike the pause window's pairs, these are ordered on then off.
        Set(options, "SoundStatesSprites", Sprs("SoundOn", "SoundOff"));
        Set(options, "MusicStatesSprites", Sprs("MusicOn", "MusicOff"));
        // Clicking the options button calls the scroll button's OnClickButton.
        optionsButton.onClick.AddListener(scroll.OnClickButton);
    }

    static void MenuCurrency(Transform canvas)
    {
        // The currency panel holds the eggs and fish counters and its own shop button.
        var panel = Add<UICurrencyPanel>(Ui("CurrencyPanel", canvas, 200, 550).gameObject);
        Set(panel, "EggsCountLable", Label("EggsCountLable", panel.transform));
        Set(panel, "FishesCountLable", Label("FishesCountLable", panel.transform));
        Set(panel, "ShopButton", Btn("ShopButton", panel.transform));
    }

    static void MenuBoosters(Transform canvas)
    {
        // Builds the booster row prefab. Its select border starts disabled, and its info panel
        // carries the info label. The boosters panel at (0, 300) receives only this prefab.
        var p = UiPrefab("BoosterItem");
        var item = Add<UIBoosterItem>(p);
        var main = Img("MainImage", p.transform);
        Set(item, "MainImage", main);
        var border = Img("SelectBorderImage", p.transform);
        border.enabled = false;
        Set(item, "SelectBorderImage", border);
        Set(item, "BCostLable", Label("BCostLable", p.transform));
        Set(item, "PriceFishImage", Img("PriceFishImage", p.transform));
        Set(item, "PriceEggImage", Img("PriceEggImage", p.transform));
        Set(item, "CheckImage", Img("CheckImage", p.transform));
        Set(item, "SelectButton", Btn("SelectButton", p.transform));
        Set(item, "PurchaseAlternativeButton", Btn("PurchaseAlternativeButton", p.transform));
        var info = Img("InfoPanel", p.transform);
        Set(item, "InfoPanel", info.rectTransform);
        Set(item, "InfoLable", Label("InfoLable", info.transform));
        Set(Add<UIBoostersPanel>(Ui("BoostersPanel", canvas, 0, 300).gameObject), "BoosterPrefab", item);
    }

    static void MenuCostumes(Transform canvas)
    {
        var window = Add<UICostumesWindow>(Ui("CostumesWindow", canvas).gameObject);
        // The costume window's content starts at y = -Screen.height.
        var content = Ui("ContentContainer", window.transform, 0, -Screen.height);
        Set(window, "ContentContainer", content);
        Set(window, "BackButton", Btn("BackButton", content));
        var list = Ui("Costumes", content);
        // A row per costume of the store data: Cat_<cat>_<kind>, numbered per cat in file order.
        var data = ScriptableObject.CreateInstance<StoreDataSO>();
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("StoreItems").text, data);
        var kinds = new Dictionary<int, int>();
        foreach (var costume in data.StoreCostumes)
        {
            // The cat number is the part of the Id after the first '_': Cat_2_Pirate gives 2. An
            // Id with no such part, or with a non-number there, throws.
            int cat = int.Parse(costume.Id.Split('_')[1]);
            // kinds counts rows per cat in file order, so the first cat-2 costume gets 1 and the
            // next gets 2. ItemIndex takes that count first, then the cat.
            kinds[cat] = kinds.TryGetValue(cat, out int k) ? k + 1 : 1;
            var row = Ui(costume.Id, list);
            var item = Add<UICostumeItem>(row.gameObject);
            item.IndexSettings = new UICostumeItem.ItemIndex(kinds[cat], cat);
            Set(item, "ItemID", costume.Id);
            Set(item, "FrameItemSelectedButton", Btn("FrameItemSelectedButton", row));
            // The frame sprites are ordered locked, selected, unselected; the price sprites below
            // are ordered eggs, then fish.
            Set(item, "FrameImageStateSprites", Sprs("FrameLocked", "FrameSelected", "FrameUnselected"));
            Set(item, "ItemCheckImage", Img("ItemCheckImage", row));
            Set(item, "PriceCostValuteImage", Img("PriceCostValuteImage", row));
            Set(item, "PriceCostValuteSprites", Sprs("PriceEggs", "PriceFish"));
            Set(item, "PriceCostLable", Label("PriceCostLable", row));
            Set(item, "PurchaseMoneyButton", Btn("PurchaseMoneyButton", row));
            Set(item, "PurchaseGameValuteInfoImage", Img("PurchaseGameValuteInfoImage", row));
        }
    }

    static void MenuShop(Transform canvas)
    {
        // Builds the shop row prefab and a header prefab with a Text; the window uses them when it
        // fills its shop content.
        var p = UiPrefab("PurchaseItem");
        var item = Add<UIShopPurchaseItem>(p);
        Set(item, "FishIconsContainer", Ui("FishIconsContainer", p.transform).gameObject);
        Set(item, "EggsIconsContainer", Ui("EggsIconsContainer", p.transform).gameObject);
        Set(item, "PriceCostLable", Label("PriceCostLable", p.transform));
        Set(item, "PurchaseItemCountsLable", Label("PurchaseItemCountsLable", p.transform));
        Set(item, "PurchaseButton", Btn("PurchaseButton", p.transform));
        var header = UiPrefab("LabelHeader");
        header.AddComponent<Text>();

        var window = Add<UIShopWindow>(Ui("ShopWindow", canvas).gameObject);
        var content = Ui("ContentContainer", window.transform, 0, -Screen.height);
        Set(window, "ContentContainer", content);
        var back = Btn("BackButton", content);
        Set(window, "BackButton", back);
        // The back button calls the window's Tap.
        back.onClick.AddListener(window.Tap);
        var shop = Ui("ShopContent", content);
        Set(window, "ShopContent", shop);
        Set(window, "PurchaseItemPrefab", item);
        Set(window, "LabelHeader", header.GetComponent<RectTransform>());
        // The fixed entries kept on a rebuild: the ads item and the eggs header.
        var ads = Add<UIShopAdsItem>(Ui("AdsItem", shop).gameObject);
        Set(ads, "ValuePrize", 50);
        Set(ads, "GetButton", Btn("GetButton", ads.transform));
        ads.LabelValue = Label("LabelValue", ads.transform);
        // This label is named Egges but reads "Eggs".
        Label("Egges", shop, "Eggs");
    }

    static void MenuAchievements(Transform canvas)
    {
        // Prefabs of the rows.
        var ap = UiPrefab("AchievementItem");
        // The achievement row has a name, a description, an icon, and three stars that use an
        // off/on sprite pair. Its progress bar is built inside PBBackImage, and its TP group holds
        // a button, a fish image and a cost label.
        var a = Add<UIAchievementItem>(ap);
        foreach (var f in new[] { "Name", "Description" }) Set(a, f, Label(f, ap.transform));
        Set(a, "IconImage", Img("IconImage", ap.transform));
        var stars = Ui("StarsImages", ap.transform);
        Set(a, "StarsImages", new[] { Img("Star1", stars), Img("Star2", stars), Img("Star3", stars) });
        Set(a, "StarsStateSprites", Sprs("StarOff", "StarOn"));
        Set(a, "MainImage", Img("MainImage", ap.transform));
        var pb = Img("PBBackImage", ap.transform);
        Set(a, "PBBackImage", pb);
        Set(a, "PBFillImage", Img("PBFillImage", pb.transform));
        Set(a, "PBFillLable", Label("PBFillLable", pb.transform));
        var tp = Ui("TPGroup", ap.transform);
        Set(a, "TPGroup", tp.gameObject);
        Set(a, "TPButton", Btn("TPButton", tp));
        Set(a, "TPFishImage", Img("TPFishImage", tp));
        Set(a, "TPCostLable", Label("TPCostLable", tp));

        // The medal row shows a profile and one of three backs. Its medal container lays the
        // medals out in a grid, using paw sprites ordered bronze, silver, gold.
        var medal = UiPrefab("MedalPrefab").AddComponent<Image>();
        var mp = UiPrefab("MedalItem");
        var m = Add<UIAchievementsFriendsItem>(mp);
        Set(m, "ItemUserProfileName", Label("ItemUserProfileName", mp.transform));
        Set(m, "ItemUserProfileImage", Img("ItemUserProfileImage", mp.transform));
        Set(m, "ItemBackImage", Img("ItemBackImage", mp.transform));
        Set(m, "BackSprites", Sprs("Back0", "Back1", "BackMe"));
        var medals = Ui("MedalConteiner", mp.transform);
        m.MedalConteiner = Add<UIMedalContainer>(medals.gameObject);
        Set(m.MedalConteiner, "_gridLayoutGroup", Add<GridLayoutGroup>(medals.gameObject));
        Set(m.MedalConteiner, "MedalSprites", Sprs("BronzePaw", "SilverPaw", "GoldPaw"));
        Set(m.MedalConteiner, "MedalPrefab", medal);

        var sp = UiPrefab("TopFriendsScoresItem");
        var s = Add<UIAchievementsTopFriendsScoresItem>(sp);
        Set(s, "ItemBackImage", Img("ItemBackImage", sp.transform));
        Set(s, "BackSprites", Sprs("Back0", "Back1", "BackMe"));
        Set(s, "ProfileImage", Img("ProfileImage", sp.transform));
        Set(s, "ProfileName", Label("ProfileName", sp.transform));
        Set(s, "ProfileScores", Label("ProfileScores", sp.transform));

        // The friend row has a profile, a score group with its own progress bar, and a prize group
        // with a take button and a cost label.
        var cp = UiPrefab("FriendItem");
        var c = Add<UIFriendItem>(cp);
        Set(c, "PImage", Img("PImage", cp.transform));
        Set(c, "MainImage", Img("MainImage", cp.transform));
        Set(c, "MainSprites", Sprs("Back0", "Back1", "BackMe"));
        foreach (var f in new[] { "PNameLable", "PCollectNameLable", "PScores" }) Set(c, f, Label(f, cp.transform));
        var scores = Ui("ScoresGroup", cp.transform);
        Set(c, "ScoresGroup", scores.gameObject);
        var bar = Ui("FProgressBar", scores);
        Set(c, "FProgressBar", bar.gameObject);
        Set(c, "PBFillImage", Img("PBFillImage", bar));
        Set(c, "PBFillScoresLable", Label("PBFillScoresLable", bar));
        var prize = Ui("TakePrizeGroup", cp.transform);
        Set(c, "TakePrizeGroup", prize.gameObject);
        Set(c, "TakePrizeButton", Btn("TakePrizeButton", prize));
        Set(c, "TakePrizeCostLable", Label("TakePrizeCostLable", prize));

        // The window: the achievements page (awards, friends' medals) and the top friends page
        // (high scores, collect), the login group and the invite button.
        var w = Add<UIAchievementsWindow>(Ui("AchievementsWindow", canvas).gameObject);
        var content = Ui("ContentContainer", w.transform, 0, -Screen.height);
        Set(w, "ContentContainer", content);
        Set(w, "BackgroundImage", Img("BackgroundImage", content));
        Set(w, "BackgroundSprites", Sprs("AchievementsBack", "TopFriendsBack"));
        Set(w, "TBStateSprites", Sprs("TabOff", "TabOn"));
        Set(w, "MBStateSprites", Sprs("PageOff", "PageOn"));
        foreach (var f in new[] { "ButtonBack", "ButtonAchievents", "ButtonTopFriends" }) Set(w, f, Btn(f, content));

        var ach = Ui("AchieventsContent", content);
        Set(w, "AchieventsContent", ach.gameObject);
        Set(w, "ButtonMyAwards", Btn("ButtonMyAwards", ach));
        Set(w, "ButtonMyFriends", Btn("ButtonMyFriends", ach));
        // Both achievements pages share TBScrollRect. It starts on MyAvardsContent, with
        // MyFriendsContent hidden.
        var tb = Add<ScrollRect>(Ui("TBScrollRect", ach).gameObject);
        Set(w, "TBScrollRect", tb);
        tb.content = Ui("MyAvardsContent", tb.transform);
        Set(w, "MyAvardsContent", tb.content.gameObject);
        var friends = Ui("MyFriendsContent", tb.transform).gameObject;
        friends.SetActive(false);
        Set(w, "MyFriendsContent", friends);
        Set(w, "UIMedalItemPrefab", m);
        Set(w, "UIMyAchievementItemPrefab", a);

        var top = Ui("TopFriendsContent", content);
        Set(w, "TopFriendsContent", top.gameObject);
        Set(w, "TFHighScoresButton", Btn("TFHighScoresButton", top));
        Set(w, "TFCollectButton", Btn("TFCollectButton", top));
        // The top friends scroll works the same way: high scores are shown and collect is hidden.
        var tf = Add<ScrollRect>(Ui("TFScrollRect", top).gameObject);
        Set(w, "TFScrollRect", tf);
        tf.content = Ui("TFHighScoresContent", tf.transform);
        Set(w, "TFHighScoresContent", tf.content.gameObject);
        var collect = Ui("TFCollectContent", tf.transform).gameObject;
        collect.SetActive(false);
        Set(w, "TFCollectContent", collect);
        Set(w, "TFCollectItemPrefab", c);
        Set(w, "TopFriendsScoresItemPrefab", s);

        var login = Add<UITopFriendsLogInGroup>(Ui("FBLogInGroup", top).gameObject);
        Set(w, "FBLogInGroup", login);
        Set(login, "FBLoginButton", Btn("FBLoginButton", login.transform));
        foreach (var f in new[] { "LogInTextPartTwo", "AddEggsText", "AddFishText" }) Set(login, f, Label(f, login.transform));
        Set(login, "AddEggsImage", Img("AddEggsImage", login.transform));
        Set(login, "AddFishImage", Img("AddFishImage", login.transform));
        var invite = Btn("InviteFriends", top).gameObject;
        invite.AddComponent<InviteButton>();
        Set(w, "InviteFriends", invite);
        // The top friends page starts hidden, leaving the achievements page shown.
        top.gameObject.SetActive(false);

        // The achievement popup is added to this canvas after the window, as the round also does.
        AchievementPopup(canvas);
    }

    static void MenuTestPanels(Transform canvas)
    {
        // The test panels stand in one panel, opened and closed by the DebugButton.
        var panel = Ui("DebugPanel", canvas).gameObject;
        // The debug button flips the panel's own active flag, so each press shows or hides it.
        Btn("DebugButton", canvas).onClick.AddListener(() => panel.SetActive(!panel.activeSelf));

        var fb = Add<FBLogicTest>(Ui("FBLogicTest", panel.transform).gameObject);
        foreach (var f in new[] { "LogInButton", "GetScoresButton", "SetScoresButton" }) Set(fb, f, Btn(f, fb.transform));
        Set(fb, "UserNameLable", Label("UserNameLable", fb.transform));
        Set(fb, "UserImage", Img("UserImage", fb.transform));
        Set(fb, "Scores", Label("Scores", fb.transform));

        var aws = Add<AWSCognitoLogic>(Ui("AWSCognitoLogic", panel.transform).gameObject);
        aws.SaveFriendDataButton = Btn("SaveFriendDataButton", aws.transform);
        aws.LoadFriendDataButton = Btn("LoadFriendDataButton", aws.transform);

        var ntp = Add<AccessNTPServer>(Ui("AccessNTPServer", panel.transform).gameObject);
        Set(ntp, "LabelTime", Label("LabelTime", ntp.transform));
        // The single NTP entry is the NTP_SERVER environment variable when it is set and
        // non-empty. Otherwise it is 127.0.0.1.
        Set(ntp, "NtpServers", new List<string> { Environment.GetEnvironmentVariable("NTP_SERVER") is string h && h.Length > 0 ? h : "127.0.0.1" });

        var loader = Add<DataLoader>(Ui("DataLoader", panel.transform).gameObject);
        // The load button asks the loader for the AchievementsItems resource.
        Btn("LoadDataButton", loader.transform).onClick.AddListener(() => loader.LoadAssetFromResourses("AchievementsItems"));

        var debug = Add<UIDebugManager>(Ui("UIDebugManager", panel.transform).gameObject);
        debug.LogLable = Label("LogLable", debug.transform);
        // The panel is hidden only after all its children are built, so the first debug-button
        // press shows it.
        panel.SetActive(false);
    }
}
