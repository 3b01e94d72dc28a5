// Scene 2, "GameScene": the round (branch, birds, eggs, cats, bonuses) and its windows, as the editor holds them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

static partial class Scenes
{
    /// <summary>
    /// Builds the whole round in one pass: camera and background, the tilting branch with its
    /// perches and catch points, the game manager and its four bonuses, the canvas with labels, cat
    /// buttons, booster icons and windows, the Faberge prize ranges, the bird generator, and the
    /// pools of eggs, cats and steal cats. Later blocks read what earlier ones made: the cat
    /// buttons and the bird generator take bc and its perch list, and the save-me window takes the
    /// pause button. The order of the blocks therefore matters.
    /// </summary>
    public static void GameScene()
    {
        var cam = Obj("Main Camera", null, "MainCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraShake>();
        // The aspect control is seeded with the screen size as it is at the moment the scene is
        // built.
        cam.AddComponent<CameraAspectControll>().CurrentResolutionVector2 = new Vector2(Screen.width, Screen.height);
        Art("Fon").AddComponent<FonAxelerometr>();

        // The branch tilts; its ends hold the level catch points the cats and eggs hang from; the tagged
        // perches (inactive = free) are where the birds sit.
        var bc = Art("BrancheControll", null, 0, 2.2f).AddComponent<BrancheControll>();
        bc.Automat = true;
        bc.AngleVelocity = 0.03f;
        // Six perches alternate sides, and i / 2 picks the pair, so the names run LeftBranche1,
        // RightBranche1, LeftBranche2 and on to RightBranche3. Each perch is tagged LeftBranche or
        // RightBranche.
        for (int i = 0; i < 6; i++)
        {
            // An even i goes left and an odd i goes right.
            string side = i % 2 == 0 ? "Left" : "Right";
            var perch = Obj(side + "Branche" + (i / 2 + 1), bc.transform, side + "Branche");
            // The distance grows by 0.7 per pair from 0.6: i = 0 gives x = -0.6, i = 3 gives 1.3
            // and i = 4 gives -2.0. All perches sit 0.4 above the branch.
            perch.transform.localPosition = new Vector3((i % 2 == 0 ? -1 : 1) * (0.6f + 0.7f * (i / 2)), 0.4f, 0);
            // Each perch starts inactive, which marks it as free for a bird.
            perch.SetActive(false);
            bc.Branches.Add(perch.transform);
        }
        // Makes one branch end whose Branche pivot is an object parented to the branch at local x.
        // It then makes a separate catch point with no parent, tagged LeftCatchPoint or
        // RightCatchPoint, that follows that end. Only the catch point's transform is returned to
        // be kept by the branch.
        Transform CatchPoint(string side, float x)
        {
            var end = Art(side + "BrancheEnd").AddComponent<Branche>();
            end.PivotPoint = Obj(side + "PivotPoint", bc.transform).transform;
            end.PivotPoint.localPosition = new Vector3(x, 0, 0);
            var point = Obj(side + "CatCatchpoint", null, side + "CatchPoint").AddComponent<CatCatchPoint>();
            point.folowTarget = end.transform;
            return point.transform;
        }
        // The pivots sit at local x = -2.2 and 2.2, beyond the outermost perches at -2.0 and 2.0.
        bc.LeftCatCatchpoint = CatchPoint("Left", -2.2f);
        bc.RightCatCatchpoint = CatchPoint("Right", 2.2f);

        var gm = Obj("GameManager").AddComponent<GameManager>();
        gm.DropCatsBirdsChanse = new MinMaxVal(3, 8);
        gm.TimesBetweenAdvertisment = 3;
        // Each bonus is a child of the game manager and has a child renderer. It takes its type,
        // its booster index, and a time. The freeze bonus stores that time in StartActiveTime;
        // every other bonus stores it in ActiveTime.
        GameObject Bonus<T>(GameBonusType type, float time, string booster) where T : MonoBehaviour
        {
            var b = Obj(typeof(T).Name, gm.transform).AddComponent<T>();
            var rend = Art("ObjectRenderer", b.transform);
            Set(b, "BType", type);
            Set(b, "BoosterIndex", booster);
            Set(b, b is GameBonusFreezeBranche ? "StartActiveTime" : "ActiveTime", time);
            // The double-eggs bonus keeps its renderer object active, switches the SpriteRenderer
            // off and stores the SpriteRenderer itself. Every other bonus stores the whole
            // renderer object, switched off.
            if (b is GameDoubleEggs) { rend.GetComponent<SpriteRenderer>().enabled = false; Set(b, "ObjectRenderer", rend.GetComponent<SpriteRenderer>()); }
            else { rend.SetActive(false); Set(b, "ObjectRenderer", rend); }
            return b.gameObject;
        }
        // The order and durations are magnet 10, freeze 15, double score 20 and double eggs 15.
        // Each BoosterIndex equals the ID of one booster item built below: menu_button_booster_
        // followed by magnet, freeze, double_score or double_eggs.
        Set(gm, "Bonuses", new[]
        {
            Bonus<GameBonusMagnet>(GameBonusType.Magnet, 10, "menu_button_booster_magnet"),
            Bonus<GameBonusFreezeBranche>(GameBonusType.FreezeBranche, 15, "menu_button_booster_freeze"),
            Bonus<GameDoubleScore>(GameBonusType.DoubleScore, 20, "menu_button_booster_double_score"),
            Bonus<GameDoubleEggs>(GameBonusType.DoubleEggs, 15, "menu_button_booster_double_eggs"),
        });

        // The round's screen: labels, pause, the cat buttons, booster icons, and the windows.
        Add<NS_Systems.IAP.UnityIAPSystem>(Obj("UnityIAPSystem"));
        // The canvas sits at the screen's centre. It is sized to the full screen only after the
        // achievement popup has been added to it.
        var canvas = Ui("Canvas", null, Screen.width / 2f, Screen.height / 2f);
        AchievementPopup(canvas);
        canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
        var gui = canvas.gameObject.AddComponent<GameGUIManager>();
        gui.CanvasTransform = canvas;
        gui.CoinsLable = Label("CoinsLable", canvas, "0");
        gui.EggsLable = Label("EggsLable", canvas, "0");
        gui.FabergeBlueEggsLable = Label("FabergeBlueEggsLable", canvas, "0");
        gui.FabergeRedEggsLable = Label("FabergeRedEggsLable", canvas, "0");
        gui.PauseButton = Btn("PauseButton", canvas);
        gui.DountTouchImage = Img("DountTouchImage", canvas);
        // DountTouchImage starts hidden.
        gui.DountTouchImage.gameObject.SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            // The three cat buttons sit at x = -220, 0 and 220, each 540 below the centre, with a
            // CatImage child that the button also uses as its rect.
            var cb = Ui("Cat" + (i + 1) + "Button", canvas, -220 + 220 * i, -540).gameObject.AddComponent<CatsGUIButton>();
            cb.gameObject.AddComponent<Image>();
            var icon = Img("CatImage", cb.transform);
            cb.CatRectTransform = icon.rectTransform;
            Set(cb, "CatImage", icon);
            // The loop index becomes the cat type, so the first three CatType values follow button
            // order. Every button holds the same branch.
            cb.catType = (CatsGUIButton.CatType)i;
            cb.brancheControll = bc;
        }

        var boosters = Obj("GameBoostersManager").AddComponent<GameBoostersManager>();
        boosters.PercentDownVelocityAngle = 0.3f;
        boosters.PercentUpTimeMagnet = 0.5f;
        boosters.PercentUpTimeFreeze = 0.2f;
        boosters.PercentUpTimeDoubleScore = 0.25f;
        // Get's result is cast to the manager's list type, and the six items below are appended to
        // it.
        var boosterItems = (List<GameBoostersManager.GameBoosterItem>)Get(boosters, "Boosters");
        // Only four of these ids have a bonus object above. egg_bonus_x2 and strength get an icon
        // and a sprite but no bonus.
        foreach (var id in new[] { "egg_bonus_x2", "strength", "magnet", "freeze", "double_score", "double_eggs" })
        {
            var item = new GameBoostersManager.GameBoosterItem { ID = "menu_button_booster_" + id, BoosterSprite = Spr(id) };
            var image = Img("BoosterImage_" + id, canvas);
            // Each booster icon is a hidden image on the canvas, attached to its item through Set.
            // The value Set returns is what goes into the list.
            image.gameObject.SetActive(false);
            boosterItems.Add(Set(item, "BoosterImage", image));
        }

        // The results window holds four labels, restart and menu buttons, and three cat slots. It
        // also has three share buttons that each pass an empty text. It is hidden at build time
        // and held by the GUI manager.
        var result = Img("ResultWindow", canvas);
        var rm = result.gameObject.AddComponent<ResultsManager>();
        rm.ScoreLabel = Label("ScoreLabel", result.transform);
        rm.EggsLabel = Label("EggsLabel", result.transform);
        rm.EggsRecordLabel = Label("EggsRecordLabel", result.transform);
        rm.ScoreRecordLabel = Label("ScoreRecordLabel", result.transform);
        Set(rm, "RestartButton", Btn("RestartButton", result.transform));
        Set(rm, "GoToMenuButton", Btn("GoToMenuButton", result.transform));
        Set(rm, "CatsSlots", new[] { Img("CatsSlot1", result.transform), Img("CatsSlot2", result.transform), Img("CatsSlot3", result.transform) });
        Btn("ShareFBButton", result.transform).onClick.AddListener(() => rm.ShareFB(""));
        Btn("ShareTWButton", result.transform).onClick.AddListener(() => rm.ShareTW(""));
        Btn("ShareGooglePlusButton", result.transform).onClick.AddListener(() => rm.ShareGooglePlus(""));
        result.gameObject.SetActive(false);
        gui.ResultWindow = result;

        // Builds one Faberge reward window as a separate UI prefab with an animator, not as a
        // child of the canvas. Its panel gets a content container, the Faberge type and the egg
        // type, two egg halves, the whole egg, the rays and an amount label.
        RectTransform Faberge(string name, FabergePrize.TypeFabergeEgg type, EggClass.EggType eggType)
        {
            var go = UiPrefab(name);
            go.AddComponent<Animator>();
            var panel = go.AddComponent<UIGetFabergeBonusesPanel>();
            var content = Ui("ContentContainer", go.transform);
            var rays = Img("RaysImage", content);
            // The rays start at alpha 0, fully transparent, and are the only entry in
            // NeedShowImages.
            rays.color = new Color(1, 1, 1, 0);
            Set(panel, "ContentContainer", content);
            Set(panel, "typeFabergeEgg", type);
            Set(panel, "FabergeType", eggType);
            Set(panel, "EggPartsImages", new[] { Img("EggPartTop", content).rectTransform, Img("EggPartBottom", content).rectTransform });
            Set(panel, "EggFull", Img("EggFull", content));
            Set(panel, "RaysImage", rays.rectTransform);
            Set(panel, "AmmountText", Label("AmmountText", content));
            Set(panel, "NeedShowImages", new[] { rays });
            return (RectTransform)go.transform;
        }
        // Normal pairs with EggType.Faberge, and Dimond pairs with EggType.DiamondFaberge.
        gui.NormalFabergeWindow = Faberge("NormalFabergeWindow", FabergePrize.TypeFabergeEgg.Normal, EggClass.EggType.Faberge);
        gui.DiamondFabergeWindow = Faberge("DiamondFabergeWindow", FabergePrize.TypeFabergeEgg.Dimond, EggClass.EggType.DiamondFaberge);

        // The save-me window starts at a cost of 5 fish and keeps the pause button's object. Its
        // shop is a hidden child whose close button calls DisableSaveMeShop on the window.
        var saveMe = Ui("UISaveMeWindow", canvas).gameObject.AddComponent<UISaveMeWindow>();
        var saveContent = Ui("ContentContainer", saveMe.transform);
        Set(saveMe, "ContentContainer", saveContent);
        Set(saveMe, "FillImage", Img("FillImage", saveContent));
        Set(saveMe, "FishCountsLable", Label("FishCountsLable", saveContent));
        Set(saveMe, "StartCostFishAmmount", 5);
        Set(saveMe, "CostFishLable", Label("CostFishLable", saveContent));
        Set(saveMe, "PurchaseLiveButton", Btn("PurchaseLiveButton", saveContent));
        Set(saveMe, "Pause", gui.PauseButton.gameObject);
        var shop = Ui("SaveMeShop", saveMe.transform).gameObject.AddComponent<UISaveMeShop>();
        shop.ShopContent = Ui("ShopContent", shop.transform);
        // The message keeps a {0} slot for a number filled in later.
        shop.LabelMessege = Label("LabelMessege", shop.transform, "You need {0} more fish");
        Btn("CloseButton", shop.transform).onClick.AddListener(saveMe.DisableSaveMeShop);
        // A purchase-row prefab for this shop alone, with two icon containers, a price label, a
        // count label and a purchase button. It is built the same way as the menu's shop row.
        var row = UiPrefab("PurchaseItem");
        shop.PurchaseItemPrefab = row.AddComponent<UIShopPurchaseItem>();
        foreach (var f in new[] { "FishIconsContainer", "EggsIconsContainer" }) Set(shop.PurchaseItemPrefab, f, Ui(f, row.transform).gameObject);
        foreach (var f in new[] { "PriceCostLable", "PurchaseItemCountsLable" }) Set(shop.PurchaseItemPrefab, f, Label(f, row.transform));
        Set(shop.PurchaseItemPrefab, "PurchaseButton", Btn("PurchaseButton", row.transform));
        shop.gameObject.SetActive(false);
        Set(saveMe, "SaveMeShop", shop.gameObject);

        var pause = Ui("UIPauseWindow", canvas).gameObject.AddComponent<UIPauseWindow>();
        var pauseContent = Ui("ContentContainer", pause.transform);
        // The pause content starts hidden while the window object itself stays active.
        pauseContent.gameObject.SetActive(false);
        Set(pause, "ContentContainer", pauseContent);
        foreach (var f in new[] { "ButtonExit", "ButtonMusic", "ButtonSound", "ButtonResume" }) Set(pause, f, Btn(f, pauseContent));
        // Both sprite pairs are ordered off then on, so index 0 is the off look.
        Set(pause, "ButtonMusicSprites", Sprs("music_off", "music_on"));
        Set(pause, "ButtonSoundSprites", Sprs("sound_off", "sound_on"));

        var prize = Obj("FabergePrize").AddComponent<FabergePrize>();
        // Adds one prize range to a FabergePrize list found by its field name. The element type is
        // read from the list's generic argument. An instance of it is made, allowing a non-public
        // constructor, then Min and Max are set and the result is appended.
        void Prize(string list, int min, int max)
        {
            var items = (IList)Get(prize, list);
            items.Add(Set(Set(Activator.CreateInstance(items.GetType().GetGenericArguments()[0], true), "Min", min), "Max", max));
        }
        // Each egg gets two ranges: normal 10–30 then 30–60, and diamond 3–8 then 8–15.
        Prize("PrizeNormalFabergeEgg", 10, 30);
        Prize("PrizeNormalFabergeEgg", 30, 60);
        Prize("PrizeDimondFabergeEgg", 3, 8);
        Prize("PrizeDimondFabergeEgg", 8, 15);

        // The bird prefab and its generator.
        var birdPrefab = Player.CreatePrefab("Bird");
        // The bird template gets a sprite renderer, an animator and its Bird component; its chains
        // start hidden.
        birdPrefab.AddComponent<SpriteRenderer>();
        birdPrefab.AddComponent<Animator>();
        var bird = birdPrefab.AddComponent<Bird>();
        bird.Chains = Art("Chains", birdPrefab.transform);
        bird.Chains.SetActive(false);
        // The drop-cats icon sits 0.6 above the bird with its renderer off.
        bird.DropCatsIcon = Art("DropCatsIcon", birdPrefab.transform, 0, 0.6f).GetComponent<SpriteRenderer>();
        bird.DropCatsIcon.enabled = false;
        var birds = Obj("BirdsGenerator").AddComponent<BirdsGenerator>();
        birds.WaitSecondsBeforeStartSpawn = 2;
        birds.MinSitTime = 4;
        birds.MaxSitTime = 7;
        birds.BirdMoveSpeed = 4;
        // The generator spawns from this single bird template and waits 2 before it starts. Birds
        // sit for between 4 and 7 and move at speed 4.
        birds.OriginalBirds.Add(bird);
        // The generator gets its own copy of the six perches, so later changes to bc.Branches do
        // not reach it.
        birds.Branches = new List<Transform>(bc.Branches);
        for (int i = 0; i < 4; i++)
        {
            var point = Obj("SpawnPoint" + (i + 1), birds.transform).transform;
            // Four spawn points: an even i is at x = -4 and an odd i at 4. The first two are at
            // height 6 and the last two at 3.5, so i = 2 gives (-4, 3.5).
            point.localPosition = new Vector3(i % 2 == 0 ? -4 : 4, i < 2 ? 6 : 3.5f, 0);
            birds.SpawnPoints.Add(point);
        }

        // Pools: one per egg kind, per cat costume (ItemName = costume id) and for the steal cats.
        var pools = Obj("PoolManager").AddComponent<PoolManager>();
        var eggs = Obj("EggsGenerator").AddComponent<EggsGenerator>();
        var eggItems = new List<EggsGenerator.EggItem>();
        // Each pooled prefab gets a SpriteRenderer and a pool entry whose ItemName is its own
        // name. The eggs' EggPoolIndex uses that same name.
        GameObject Pooled(string name, int copies)
        {
            var go = Player.CreatePrefab(name);
            go.AddComponent<SpriteRenderer>();
            pools.AllPoolItemsList.Add(new PoolItem { PoolGameObject = go, NumsOfCopies = copies, ItemName = name });
            return go;
        }
        var ribbon = Player.CreatePrefab("EggRibbon");
        ribbon.AddComponent<SpriteRenderer>();
        var eggRibbon = ribbon.AddComponent<EggRibbon>();
        // One ribbon template is shared by the normal and x2 eggs only.
        eggRibbon.timeStart = 1;
        eggRibbon.speed = 2;
        eggRibbon.angle = 5;
        // Each egg kind is a pool of 6 copies tagged Egg, with an animator, a collider, the
        // tapped-clip timer and its egg class. It stays active for 4 and has two hidden chains and
        // a hidden flash. It also registers its spawn chance under its pool name.
        T Egg<T>(string name, EggClass.EggType type, int pickUp, int chance) where T : EggClass
        {
            var go = Pooled(name, 6);
            go.tag = "Egg";
            go.AddComponent<Animator>();
            go.AddComponent<Collider2D>();
            go.AddComponent<EggTappedClip>();
            var egg = go.AddComponent<T>();
            egg.EggCurrentType = type;
            egg.PickUpEggs = pickUp;
            egg.ActiveTime = 4;
            egg.ChainTransforms = new[] { Art("Chain1", go.transform), Art("Chain2", go.transform) };
            Array.ForEach(egg.ChainTransforms, c => c.SetActive(false));
            Art("egg-flash", go.transform).SetActive(false);
            eggItems.Add(new EggsGenerator.EggItem { EggPoolIndex = name, SpawnChance = chance });
            return egg;
        }
        // The spawn chances are 20, 5, 3, 3, 2 and 1, a total of 34. The plain kinds pick up 1, 2
        // and 3 eggs; the gift and both Faberge eggs pick up 0.
        Egg<EggNormal>("Egg_normal", EggClass.EggType.Normal, 1, 20).ribbon = ribbon;
        Egg<EggX2>("Egg_x2", EggClass.EggType.X2, 2, 5).ribbon = ribbon;
        Egg<EggX3>("Egg_x3", EggClass.EggType.X3, 3, 3);
        Egg<EggGift>("Egg_gift", EggClass.EggType.Gift, 0, 3);
        Egg<EggFaberge>("Egg_faberge", EggClass.EggType.Faberge, 0, 2);
        Egg<EggFabergeDiamond>("Egg_faberge_diamond", EggClass.EggType.DiamondFaberge, 0, 1);
        eggs.EggItems = eggItems.ToArray();
        // Builds six cat pools of 8 copies each: Cat_1_Normal to Cat_3_Normal, then Cat_1_Pirate
        // to Cat_3_Pirate. Their Rigidbody2D is kinematic, so forces and gravity do not move them.
        foreach (var look in new[] { "Normal", "Pirate" })
            for (int n = 1; n <= 3; n++)
            {
                var go = Pooled("Cat_" + n + "_" + look, 8);
                go.AddComponent<Collider2D>();
                go.AddComponent<Rigidbody2D>().isKinematic = true;
                go.AddComponent<Animator>();
                var cat = go.AddComponent<Cat>();
                // Mass follows the cat number: cat 1 gets 5, cat 2 gets 3 and cat 3 gets 8.
                cat.Mass = new[] { 5, 3, 8 }[n - 1];
                // The next cat hangs from a point 0.5 below this one.
                cat.NextCatCatchPoint = Obj("NextCatCatchPoint", go.transform).transform;
                cat.NextCatCatchPoint.localPosition = new Vector3(0, -0.5f, 0);
            }
        // Three steal cats are pooled, and their generator sits 6 below the origin.
        Pooled("StealCat", 3).AddComponent<StealCat>();
        Art("StealCatsGenerator", null, 0, -6).AddComponent<StealCatsGenerator>();
    }
}

/// <summary>The egg's tapped clip (EggState 1): its closing animation event calls DeactivateEgg.</summary>
class EggTappedClip : MonoBehaviour
{
    /// <summary>
    /// Counts the seconds that the Animator's EggState has stayed at 1.
    /// </summary>
    float _time;

    void Update()
    {
        // Any other state resets the count to 0, so only an unbroken run at 1 counts.
        _time = GetComponent<Animator>().GetInteger("EggState") == 1 ? _time + Time.deltaTime : 0;
        // Once the state has been 1 for more than half a second, DeactivateEgg is sent to this
        // object's components. It is sent again every frame for as long as the state stays 1.
        if (_time > 0.5f) SendMessage("DeactivateEgg");
    }
}
