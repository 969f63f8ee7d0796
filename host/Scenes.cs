// Unity's part: the loading scene, MainScene and the prefabs that Resources.Load finds, built in
// code from plain objects with blank placeholder sprites, every public field wired as the
// inspector would and every button wired to the script method it stands for.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Register only stores builder delegates, so each scene or prefab is built fresh each time its
/// delegate is called, and the builders return the root objects.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Blank caches sprites by name, so every request for a name returns the same Sprite object;
    /// the train panel's "on" and the battle's "on" are then one object, and comparing sprites by
    /// reference treats them as equal.
    /// </summary>
    private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// Each tab name is also the stem of BGController field names found by reflection: "Army" gives
    /// ArmyIsOnSprite, ArmyNormalSprite, ArmyButtonImage and ArmySceneGO, and it names the object
    /// "ArmyScene". If a field is renamed, GetField returns null and the SetValue call throws.
    /// </summary>
    private static readonly string[] tabs = { "Army", "War", "Shop", "Knapsack", "Mission" };
    /// <summary>
    /// Each name becomes a root object with its own AudioSource.
    /// </summary>
    private static readonly string[] musics = { "BGMusic", "FightBGMusic", "FightMusic", "PutMusic", "WinMusic", "LoseMusic", "ClickMusic" };

    public static void Register()
    {
        Engine.scenes["LoadingScene"] = BuildLoadingScene;
        Engine.scenes["MainScene"] = BuildMainScene;
        Engine.prefabs["Prefabs/FightScene"] = BuildFightScene;
        Engine.prefabs["Prefabs/ArmyImage"] = () => BuildTroop("ArmyImage", true);
        Engine.prefabs["Prefabs/EnemyImage"] = () => BuildTroop("EnemyImage", false);
        Engine.prefabs["Prefabs/FightImage"] = BuildFightImage;
        Engine.prefabs["Prefabs/Guide"] = BuildGuideFight;
        // Both item prefabs are bare item slots with no parent, so each becomes a root object of
        // its own until the caller parents it.
        Engine.prefabs["Prefabs/DropItem"] = () => AddItem("DropItem", null).gameObject;
        Engine.prefabs["Prefabs/KnapsackItem"] = () => AddItem("KnapsackItem", null).gameObject;
    }

    // a blank placeholder: no art, only a name
    private static Sprite Blank(string name)
    {
        if (!sprites.TryGetValue(name, out Sprite s))
        {
            s = new Sprite(name);
            sprites[name] = s;
        }
        return s;
    }

    private static GameObject Node(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The object is parented before localPosition is set, so x and y are relative to the
        // parent; worldPositionStays false keeps SetParent from adjusting the transform.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    private static Text AddText(string name, Transform parent, string text = "", float x = 0, float y = 0)
    {
        Text t = Node(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    private static Image AddImage(string name, Transform parent, string sprite, float x = 0, float y = 0)
    {
        Image image = Node(name, parent, x, y).AddComponent<Image>();
        image.sprite = Blank(sprite);
        return image;
    }

    private static Button AddButton(string name, Transform parent, string label, params UnityAction[] calls)
    {
        // Every button is an Image with the "button" sprite plus a Button component. Listeners are
        // added in argument order, so StartButton hides StartScene before guide.StartButton runs.
        Button button = AddImage(name, parent, "button").gameObject.AddComponent<Button>();
        foreach (UnityAction call in calls) button.onClick.AddListener(call);
        // With a null label the button gets no "Text" child, so Find("Text") on it would return
        // null; BuildTrainPanel and BuildUpgradePanel rely on passing a label.
        if (label != null) AddText("Text", button.transform, label);
        return button;
    }

    // an item slot: its Image with a "Text" child
    private static ItemController AddItem(string name, Transform parent)
    {
        Image image = AddImage(name, parent, "item");
        ItemController item = image.gameObject.AddComponent<ItemController>();
        item.itemImage = image;
        item.itemText = AddText("Text", image.transform, "0");
        // Clicking the slot's own image calls its OnClickItem.
        image.gameObject.AddComponent<Button>().onClick.AddListener(item.OnClickItem);
        return item;
    }

    private static GameObject[] BuildLoadingScene()
    {
        GameObject json = Node("JsonManager", null);
        json.AddComponent<JsonManager>();
        GameObject canvas = Node("Canvas", null, 270, 480);
        Text text = AddText("LoadingText", canvas.transform, "加载中……");
        // The loading text starts with alpha 0, so it is invisible until something changes its
        // color.
        text.color = new Color(1, 1, 1, 0);
        text.gameObject.AddComponent<GameAwake>().text = text;
        return new[] { json, canvas };
    }

    private static GameObject[] BuildMainScene()
    {
        List<GameObject> roots = new List<GameObject>();
        GameData gameData = Node("GameData", null).AddComponent<GameData>();
        FileManager fileManager = Node("FileManager", null).AddComponent<FileManager>();
        AdvManager adv = Node("AdvManager", null).AddComponent<AdvManager>();
        roots.Add(gameData.gameObject);
        roots.Add(fileManager.gameObject);
        roots.Add(adv.gameObject);
        foreach (string music in musics)
        {
            AudioSource source = Node(music, null).AddComponent<AudioSource>();
            // Of the seven sources, only BGMusic is started while the scene is built.
            if (music == "BGMusic") source.Play();
            roots.Add(source.gameObject);
        }
        GameObject canvas = Node("Canvas", null, 270, 480);
        roots.Add(canvas);
        Transform c = canvas.transform;

        // guide and goldPlusGO are null here and assigned further down; the lambdas capture the
        // variables, not their values, so a click that comes after the build sees the built
        // objects.
        Guide guide = null;
        GameObject start = Node("StartScene", c);
        GameObject goldPlusGO = null;
        AddButton("StartButton", start.transform, "开始游戏", () => start.SetActive(false), () => guide.StartButton());

        // the bottom bar
        BGController bg = Node("BG", c).AddComponent<BGController>();
        List<Image> grayImages = new List<Image>();
        foreach (string tab in tabs)
        {
            // Since C# 5 each foreach pass has its own tab variable, so each lambda selects its
            // own tab.
            Image image = AddButton(tab + "Button", bg.transform, null, () => bg.ButtonSelect(tab)).GetComponent<Image>();
            grayImages.Add(image);
            // Two cached sprites per tab are set, named with the "On" and "Normal" suffixes, for
            // example "ArmyOn" and "ArmyNormal".
            typeof(BGController).GetField(tab + "IsOnSprite").SetValue(bg, Blank(tab + "On"));
            typeof(BGController).GetField(tab + "NormalSprite").SetValue(bg, Blank(tab + "Normal"));
            typeof(BGController).GetField(tab + "ButtonImage").SetValue(bg, image);
        }
        bg.goldText = AddText("GoldText", bg.transform);
        bg.silverText = AddText("SilverText", bg.transform);
        // grayImages holds six images: the five tab buttons in tabs order, then GoldPlusButton.
        grayImages.Add(AddButton("GoldPlusButton", bg.transform, "+", () => goldPlusGO.SetActive(true)).GetComponent<Image>());
        bg.closeButton = AddButton("CloseButton", bg.transform, "关闭", bg.CloseSceneButton);
        bg.grayImages = grayImages.ToArray();

        // the army tab
        GameObject army = Node("ArmyScene", c);
        PrinceController prince = Node("PrincePanel", army.transform).AddComponent<PrinceController>();
        prince.princeText = AddText("PrinceText", prince.transform);
        GameObject armyScroll = Node("ArmyScrollRect", army.transform);
        armyScroll.AddComponent<ScrollRect>();
        GameObject group = Node("Group", armyScroll.transform);
        TrainPanelController trainPanel = BuildTrainPanel(army.transform);
        GameObject upgradePanel = BuildUpgradePanel(army.transform);
        TrainNowPanelController trainNow = Node("TrainNowPanel", army.transform, 0, 0, false).AddComponent<TrainNowPanelController>();
        trainNow.text = AddText("Text", trainNow.transform);
        AddButton("AdvButton", trainNow.transform, "看视频", adv.TrainAdvertising);
        AddButton("CloseButton", trainNow.transform, "关闭", () => trainNow.gameObject.SetActive(false));
        // Ten barracks sit under Group, at y = 0, -120, …, -1080.
        BarrackController[] barracks = new BarrackController[10];
        for (int i = 0; i < 10; i++)
        {
            BarrackController b = Node("Barrack" + i, group.transform, 0, -120 * i).AddComponent<BarrackController>();
            // id is set only after AddComponent, and BarrackController.Awake reads
            // barrackList[id].
            b.id = i;
            b.nameText = AddText("NameText", b.transform);
            b.numberText = AddText("NumberText", b.transform);
            AddText("TrainText", b.transform).gameObject.SetActive(false);
            AddButton("TrainButton", b.transform, "训练", b.TrainButton);
            AddButton("UpgradeButton", b.transform, "升级", b.UpgradeButton);
            AddButton("TrainNowButton", b.transform, "立即完成", b.TrainNowButton);
            // All ten barracks share one panel of each kind; which barrack a panel is for is
            // passed through the GameData field that the barrack's button sets.
            b.trainPanelGO = trainPanel.gameObject;
            b.upgradePanelGO = upgradePanel;
            b.trainNowPanelGO = trainNow.gameObject;
            barracks[i] = b;
        }
        // the panels are drawn over the tiles
        trainPanel.transform.SetAsLastSibling();
        upgradePanel.transform.SetAsLastSibling();
        trainNow.transform.SetAsLastSibling();

        // the war tab
        GameObject war = Node("WarScene", c);
        Node("MainScrollRect", war.transform).AddComponent<ScrollRect>();
        LevelPanelController levels = Node("LevelPanel", war.transform).AddComponent<LevelPanelController>();
        levels.starImages = new Image[10];
        for (int i = 0; i < 10; i++)
        {
            // A for loop shares one i across all passes, so capturing i directly would hand 10 to
            // every button; the copy fixes a value between 0 and 9 for each one.
            int level = i;
            // Labels count from 1 and StartLevel counts from 0: "第1关" starts level 0.
            Button button = AddButton("Level" + i, levels.transform, "第" + (i + 1) + "关", () => levels.StartLevel(level));
            levels.starImages[i] = AddImage("Star", button.transform, "starDark");
        }

        // the shop tab: 25 slots, each an item beside its buy button
        ShopController shop = Node("ShopScene", c).AddComponent<ShopController>();
        shop.timeText = AddText("TimeText", shop.transform);
        AddButton("RefreshButton", shop.transform, "看视频刷新", adv.RefreshShopAdvertising);
        // Each slot has an "Item" with its click wired, and a "Button" with an empty label and no
        // listener.
        for (int i = 0; i < 25; i++)
        {
            GameObject slot = Node("Slot" + i, shop.transform);
            AddItem("Item", slot.transform);
            AddButton("Button", slot.transform, "");
        }

        // the backpack tab
        KnapsackController knapsack = Node("KnapsackScene", c).AddComponent<KnapsackController>();
        GameObject knapsackScroll = Node("KnapsackScrollRect", knapsack.transform);
        knapsackScroll.AddComponent<ScrollRect>();
        knapsack.srController = knapsackScroll.AddComponent<KnapsackScrollRectController>();
        Node("Group", knapsackScroll.transform).GetComponent<RectTransform>().sizeDelta = new Vector2(500, 625);

        Node("MissionScene", c);
        // This loop runs only after all five tab scenes exist, MissionScene included; if any is
        // missing, Find returns null and .gameObject throws.
        foreach (string tab in tabs)
            typeof(BGController).GetField(tab + "SceneGO").SetValue(bg, c.Find(tab + "Scene").gameObject);

        GameObject itemShow = Node("ItemShow", c, 0, 0, false);
        GameObject panel = Node("Panel", itemShow.transform);
        AddText("Text", AddImage("ItemImage", panel.transform, "item").transform);
        AddText("DragTitleText", panel.transform);
        AddText("DragText", panel.transform);
        AddButton("CloseButton", panel.transform, "关闭", () => itemShow.SetActive(false));

        GoldPlus goldPlus = Node("GoldPlus", c, 0, 0, false).AddComponent<GoldPlus>();
        goldPlusGO = goldPlus.gameObject;
        // The lambdas pass 10 and 100 to the same GoldPlusButton method.
        goldPlus.plusButtonImage10 = AddButton("Plus10Button", goldPlus.transform, "10银币换1000金币", () => goldPlus.GoldPlusButton(10)).GetComponent<Image>();
        goldPlus.plusButtonImage100 = AddButton("Plus100Button", goldPlus.transform, "100银币换10000金币", () => goldPlus.GoldPlusButton(100)).GetComponent<Image>();
        Button silver = AddButton("SilverButton", goldPlus.transform, null, goldPlus.SilverPlusButton);
        goldPlus.plusSilverImage = silver.GetComponent<Image>();
        goldPlus.tenTimeText = AddText("Text", silver.transform);
        AddButton("TestButton", goldPlus.transform, "+100", goldPlus.PlusTestButton);
        AddButton("CloseButton", goldPlus.transform, "关闭", () => goldPlusGO.SetActive(false));

        adv.failImageGO = AddImage("AdvFailImage", c, "advFailed").gameObject;
        adv.failImageGO.SetActive(false);

        // The guide is built after barracks[0], the train panel, the bar and the level panel
        // exist, because its page buttons bind to their methods directly.
        guide = BuildGuide(c, barracks[0], trainPanel, bg, levels);

        // There are 56 item sprites, "item0" to "item55", and 10 icons, "icon0" to "icon9"; each
        // index matches the number in the name.
        gameData.itemSprites = new Sprite[56];
        for (int i = 0; i < 56; i++) gameData.itemSprites[i] = Blank("item" + i);
        gameData.iconSprites = new Sprite[10];
        for (int i = 0; i < 10; i++) gameData.iconSprites[i] = Blank("icon" + i);
        gameData.grayButtonSprite = Blank("gray");
        gameData.greenButtonSprite = Blank("green");
        gameData.fileManager = fileManager;
        gameData.bgController = bg;
        gameData.princeController = prince;
        gameData.barrackControllers = barracks;
        gameData.shopController = shop;
        gameData.grayMaterial = new Material("gray");
        gameData.starBrightSprite = Blank("starBright");
        gameData.starDarkSprite = Blank("starDark");
        gameData.goldPlus = goldPlus;
        gameData.enemyKillIDs = new List<int>();
        gameData.enemyKillQuantitys = new List<int>();
        gameData.enemyKillLevels = new List<int>();
        // Root order: GameData, FileManager, AdvManager, the seven music sources in musics order,
        // then Canvas.
        return roots.ToArray();
    }

    private static TrainPanelController BuildTrainPanel(Transform parent)
    {
        TrainPanelController p = Node("TrainPanel", parent, 0, 0, false).AddComponent<TrainPanelController>();
        p.textTrainTitle = AddText("TitleText", p.transform);
        p.textTrainText = AddText("Text", p.transform);
        p.item1 = AddItem("Item1", p.transform);
        p.item2 = AddItem("Item2", p.transform);
        p.item3 = AddItem("Item3", p.transform);
        p.imageButton10 = AddButton("Button10", p.transform, "10", p.Button10).GetComponent<Image>();
        p.imageButton100 = AddButton("Button100", p.transform, "100", p.Button100).GetComponent<Image>();
        p.imageButton500 = AddButton("Button500", p.transform, "500", p.Button500).GetComponent<Image>();
        p.imageButtonMax = AddButton("ButtonMax", p.transform, "最大", p.ButtonMax).GetComponent<Image>();
        p.isShowing = Blank("on");
        p.notShowing = Blank("off");
        Button train = AddButton("TrainButton", p.transform, "训练", p.TrainButton);
        p.imageTrainButton = train.GetComponent<Image>();
        // This works only because the train button was given a label, so AddButton made its "Text"
        // child.
        p.textTrainButton = train.transform.Find("Text").GetComponent<Text>();
        p.hintTextGO = AddText("HintText", p.transform).gameObject;
        // Closing first calls StopTrainMax and then hides the panel.
        AddButton("CloseButton", p.transform, "关闭", p.StopTrainMax, () => p.gameObject.SetActive(false));
        return p;
    }

    private static GameObject BuildUpgradePanel(Transform parent)
    {
        UpgradePanelController p = Node("UpgradePanel", parent, 0, 0, false).AddComponent<UpgradePanelController>();
        p.textUpgradeCapacityTitle = AddText("CapacityTitleText", p.transform);
        p.textUpgradeCapacityText = AddText("CapacityText", p.transform);
        p.textUpgradeCapacity = AddText("CapacityNumberText", p.transform);
        p.item1 = AddItem("Item1", p.transform);
        p.item2 = AddItem("Item2", p.transform);
        p.item3 = AddItem("Item3", p.transform);
        Button capacity = AddButton("CapacityButton", p.transform, "升级", p.UpgradeCapacityButton);
        p.imageUpgradeCapacityButton = capacity.GetComponent<Image>();
        p.textUpgradeCapacityButton = capacity.transform.Find("Text").GetComponent<Text>();
        p.imageUpgradeAttackIcon = AddImage("AttackIcon", p.transform, "icon0");
        p.textUpgradeAttackTitle = AddText("AttackTitleText", p.transform);
        p.textUpgradeAttack = AddText("AttackText", p.transform);
        p.textUpgradeHp = AddText("HpText", p.transform);
        p.item4 = AddItem("Item4", p.transform);
        p.item5 = AddItem("Item5", p.transform);
        p.item6 = AddItem("Item6", p.transform);
        Button attack = AddButton("AttackButton", p.transform, "升级", p.UpgradeAttackButton);
        p.imageUpgradeAttackButton = attack.GetComponent<Image>();
        p.textUpgradeAttackButton = attack.transform.Find("Text").GetComponent<Text>();
        AddButton("CloseButton", p.transform, "关闭", () => p.gameObject.SetActive(false));
        return p.gameObject;
    }

    // the tutorial's 11 pages; each page's button does the step it points at, then moves the guide on;
    // an "Arrow" (UpImage) bobs beside it
    private static Guide BuildGuide(Transform parent, BarrackController barrack0, TrainPanelController trainPanel, BGController bg, LevelPanelController levels)
    {
        Guide guide = Node("Guide", parent, 0, 0, false).AddComponent<Guide>();
        string[] texts =
        {
            "欢迎！点击继续", "王子会随时间增加，请等待王子达到300个", "点击训练，把王子训练成甲兵", "选择训练100个",
            "点击训练", "训练需要时间，训练中的兵营会显示剩余时间", "关闭训练面板", "点击战役", "选择第1关", "拖动兵种到路线上出战", "恭喜完成新手引导！"
        };
        // Each entry pairs with texts at the same index. Page 1 has null, so it gets neither a
        // button nor an arrow. The other pages run the real action first, for example
        // barrack0.TrainButton, and then their ButtonGuideN.
        UnityAction[][] calls =
        {
            new UnityAction[] { guide.ButtonGuide0 }, null, new UnityAction[] { barrack0.TrainButton, guide.ButtonGuide2 },
            new UnityAction[] { trainPanel.Button100, guide.ButtonGuide3 }, new UnityAction[] { trainPanel.TrainButton, guide.ButtonGuide4 },
            new UnityAction[] { guide.ButtonGuide5 }, new UnityAction[] { guide.ButtonGuide6 }, new UnityAction[] { () => bg.ButtonSelect("War"), guide.ButtonGuide7 },
            new UnityAction[] { () => levels.StartLevel(0), guide.ButtonGuide8 }, new UnityAction[] { guide.ButtonGuide9 }, new UnityAction[] { guide.ButtonGuide10 }
        };
        guide.guideGOs = new GameObject[11];
        for (int i = 0; i < 11; i++)
        {
            // Only page 0 starts active.
            GameObject page = Node("Page" + i, guide.transform, 0, 0, i == 0);
            AddText("Text", page.transform, texts[i]);
            if (calls[i] != null) AddButton("Button", page.transform, null, calls[i]);
            if (calls[i] != null) AddImage("Arrow", page.transform, "arrow").gameObject.AddComponent<UpImage>();
            guide.guideGOs[i] = page;
        }
        return guide;
    }

    // The battle: lanes 1-3 of cells 0-7, 64 units apart; the army enters at cell 0, the enemy at 7.
    private static GameObject BuildFightScene()
    {
        GameObject root = Node("FightScene", null);
        FightController fc = root.AddComponent<FightController>();
        GameObject grids = Node("Grids", root.transform);
        Transform[,] cells = new Transform[4, 8];
        // The array is 4 by 8, so lanes index 1 to 3 directly and row 0 stays empty. Cell x = -224
        // + 64·cell runs from -224 to 224, and lane y = 200 - 100·lane gives 100, 0 and -100; the
        // names look like "2-5".
        for (int lane = 1; lane <= 3; lane++)
            for (int cell = 0; cell < 8; cell++)
                cells[lane, cell] = Node(lane + "-" + cell, grids.transform, -224 + 64 * cell, 200 - 100 * lane).transform;
        // The controller is given only cells 1 and 7 of each lane.
        fc.grid1_7 = cells[1, 7];
        fc.grid2_7 = cells[2, 7];
        fc.grid3_7 = cells[3, 7];
        fc.grid1_1 = cells[1, 1];
        fc.grid2_1 = cells[2, 1];
        fc.grid3_1 = cells[3, 1];
        for (int lane = 1; lane <= 3; lane++)
        {
            // One drag area per lane sits at cell 0's x, 64 by 90 in size; its Image is disabled,
            // so it is not drawn.
            Image space = AddImage("DragSpace" + lane, root.transform, "dragSpace", -224, 200 - 100 * lane);
            space.enabled = false;
            space.GetComponent<RectTransform>().sizeDelta = new Vector2(64, 90);
        }
        fc.ArmySprites = new Sprite[10];
        fc.armyIconControllers = new ArmyIconController[10];
        for (int i = 0; i < 10; i++)
        {
            fc.ArmySprites[i] = Blank("army" + i);
            // Icons are spaced 50 apart, from x = -225 for army0 to 225 for army9, at y = -300,
            // each with a green quantity badge that holds a Text.
            Image icon = AddImage("Army" + i, root.transform, "army" + i, -225 + 50 * i, -300);
            ArmyIconController controller = icon.gameObject.AddComponent<ArmyIconController>();
            controller.id = i;
            AddText("QuantityText", AddImage("QuantityImage", icon.transform, "green").transform);
            fc.armyIconControllers[i] = controller;
        }
        // size is declared inside the loop body, so each button's lambda passes its own 10, 100,
        // 500 or 1000.
        int[] sizes = { 10, 100, 500, 1000 };
        fc.quantityButtons = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            int size = sizes[i];
            fc.quantityButtons[i] = AddButton("Quantity" + size, root.transform, size.ToString(), () => fc.ButtonSelect(size)).GetComponent<Image>();
        }
        fc.buttonIsOnSprite = Blank("on");
        fc.buttonNormalSprite = Blank("off");
        fc.armyScoreText = AddText("ArmyScoreText", root.transform);
        fc.enemyScoreText = AddText("EnemyScoreText", root.transform);
        // Every battle button that calls ClickMusicPlay calls it first, before its action.
        AddButton("GuideButton", root.transform, "?", fc.ClickMusicPlay, fc.ShowGuide);

        GameObject closePanel = Node("ClosePanel", root.transform, 0, 0, false);
        AddButton("YesButton", closePanel.transform, "确定", fc.CloseButton);
        // "No" resumes the battle and then hides the confirm panel.
        AddButton("NoButton", closePanel.transform, "取消", fc.ContinueGame, () => closePanel.SetActive(false));

        GameObject winGO = Node("WinPanel", root.transform, 0, 0, false);
        WinPanel win = winGO.AddComponent<WinPanel>();
        Node("Group", winGO.transform);
        AddButton("AdvButton", winGO.transform, "看视频三倍奖励", win.TripleReward);
        AddButton("CloseButton", winGO.transform, "返回", fc.ClickMusicPlay, fc.CloseButton);

        GameObject lose = Node("LosePanel", root.transform, 0, 0, false);
        AddButton("RetryButton", lose.transform, "重来", fc.ClickMusicPlay, fc.Restart);
        AddButton("CloseButton", lose.transform, "返回", fc.ClickMusicPlay, fc.CloseButton);
        return root;
    }

    // ArmyImage and EnemyImage: own Image, "QuantityText" and "LevelText"
    private static GameObject BuildTroop(string name, bool isArmy)
    {
        // Both troop kinds start with the "army0" sprite and no parent, and differ only in which
        // controller gets the image and its two texts.
        Image image = AddImage(name, null, "army0");
        Text quantity = AddText("QuantityText", image.transform);
        Text level = AddText("LevelText", image.transform);
        if (isArmy)
        {
            ArmyFightController army = image.gameObject.AddComponent<ArmyFightController>();
            army.armyImage = image;
            army.numberText = quantity;
            army.levelText = level;
        }
        else
        {
            EnemyFightController enemy = image.gameObject.AddComponent<EnemyFightController>();
            enemy.image = image;
            enemy.text = quantity;
            enemy.levelText = level;
        }
        return image.gameObject;
    }

    private static GameObject BuildFightImage()
    {
        Image image = AddImage("FightImage", null, "fight");
        image.gameObject.AddComponent<FightImageController>();
        return image.gameObject;
    }

    // the battle's tutorial hand; it pauses the battle until closed
    private static GameObject BuildGuideFight()
    {
        GameObject root = Node("Guide", null);
        GuideFight guide = root.AddComponent<GuideFight>();
        // The hand starts on the cached "hand1" sprite, the same object as handSprite1.
        guide.handImage = AddImage("Hand", root.transform, "hand1");
        guide.armyImage = AddImage("Army", root.transform, "army0");
        guide.handSprite1 = Blank("hand1");
        guide.handSprite2 = Blank("hand2");
        AddButton("CloseButton", root.transform, "知道了", guide.Close);
        return root;
    }
}
