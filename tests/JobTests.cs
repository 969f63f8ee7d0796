using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Items = GameData.ItemEnum;

// One test a job, each started as the program starts the game and driven as a player would.
public class JobTests : GameTest
{
    [Fact]
    public void StartPulsesTheLoadingTextLoadsTheDataThenMainSceneComesIn()
    {
        // A null prefs file leaves PlayerPrefs empty and makes Save write nothing, so this run
        // starts with no saved progress.
        Engine.Reset(null);
        Scenes.Register();
        Engine.LoadScene("LoadingScene");
        Text loading = Find("Canvas/LoadingText").GetComponent<Text>();
        Game.Wait(1);
        Assert.Equal("LoadingScene", Engine.activeScene);
        Assert.True(loading.color.a > 0);
        Game.Wait(2);
        Assert.Equal("MainScene", Engine.activeScene);
        JsonManager json = Find("JsonManager").GetComponent<JsonManager>();
        Assert.Equal(56, json.itemList.Length);
        Assert.All(json.itemList, i => Assert.False(string.IsNullOrEmpty(i.name)));
        Assert.All(json.barrackList, b => Assert.True(b.capacityData.Length == 9 && b.attackData.Length == 10 && b.hpData.Length == 10));
        Assert.Equal(Enumerable.Range(0, 10), json.enemy.Select(e => e.level));
        Assert.Equal(10, json.prince.princeIncreasePerSecond[0]);
        // The same array, not a copy, so a change made through either JsonManager or GameData is
        // seen by both.
        Assert.Same(json.barrackList, GameData.ins.barrackList);
        NoException();
    }

    [Fact]
    public void ProgressIsSavedAndReadBackOnTheNextStart()
    {
        // Without this preset the tutorial runs, as in the tutorial test, which saves guide as 1
        // when it ends.
        Preset("guide", 1);
        Start();
        Run("click Canvas/BG/GoldPlusButton", "click Canvas/GoldPlus/TestButton");
        Restart();
        // The 1000 gold the game starts with, plus the 100 the test button adds.
        Assert.Equal("1100", TextOf("Canvas/BG/GoldText"));
        Assert.Equal(300, Quantity(Items.Stone));
        Assert.Equal(100, Quantity(Items.DaKanDao));
    }

    [Fact]
    public void TheClockGrowsPrincesRunsTheShopTimerAndTrainsTheQueue()
    {
        Preset("guide", 1);
        Start();
        int shopTime = GameData.ins.shopTime;
        Train100();
        Assert.False(Active(Barrack0 + "TrainText"));
        Assert.Equal("100/100", TextOf(Barrack0 + "NumberText"));
        Assert.True(GameData.ins.shopTime >= shopTime + 22);
        Assert.InRange(GameData.ins.prince.currentNumber, 130, 140);
        Run("click " + Barrack0 + "UpgradeButton", "click " + Upgrade + "CapacityButton", "click " + Barrack0 + "TrainButton", "click " + Train + "Button100", "click " + Train + "TrainButton", "wait 1");
        // Either of two seconds may show, depending on where the one-second wait falls against the
        // countdown tick.
        Assert.Matches("^训练中：00:0[89]$", TextOf(Barrack0 + "TrainText"));
        Assert.Equal(GameData.ins.missionCount[3], PlayerPrefs.GetInt("missionCount3", 0));
        // at 2 seconds a troop, one troop is trained every second tick
        GameData.ins.barrackList[1].trainConversion = 2;
        GameData.ins.trainingQuantity[1] = 2;
        // Two troops at 2 seconds each take 4 seconds; the extra 0.1 is a margin for the frame
        // steps.
        Run("wait 4.1");
        Assert.Equal(2, GameData.ins.barrackList[1].currentNumber);
        Assert.Equal(0, GameData.ins.trainingQuantity[1]);
    }

    [Fact]
    public void AfterMidnightTheDailyAdsAndMissionsReset()
    {
        Preset("guide", 1);
        // A close time one day back puts the start past midnight, so the daily counters are reset.
        Preset("closeTime", DateTime.Now.AddDays(-1).ToString());
        Preset("rewardSliverTime", 2);
        Preset("mission0", 0);
        Preset("mission3", 1);
        Preset("missionCount5", 40);
        Preset("mission7", 1);
        Start();
        Run("click Canvas/BG/GoldPlusButton");
        // The 2 ads preset as watched are reset to the full 10 for the new day.
        Assert.Equal("银币[今日还可看10次]", TextOf("Canvas/GoldPlus/SilverButton/Text"));
        Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0, 1 }, GameData.ins.missionFile);
        Assert.Equal(0, PlayerPrefs.GetInt("missionCount5", -1));
        Assert.Equal(10, PlayerPrefs.GetInt("rewardSliverTime", 0));
    }

    [Fact]
    public void TabsSwitchScenesAndTheCloseButtonAndEscapeLeave()
    {
        Preset("guide", 1);
        // Item 55 is silver, shown in SilverText.
        Preset("itemQuantity55", 7);
        Start();
        Assert.Equal("7", TextOf("Canvas/BG/SilverText"));
        // Escape after leaving the start scene must not quit; only the press from the start scene,
        // at the end, sets quitRequested.
        Run("click Canvas/StartScene/StartButton", "key escape", "click Canvas/BG/ShopButton");
        Assert.False(Engine.quitRequested);
        Assert.Equal("ShopOn", SpriteOf("Canvas/BG/ShopButton"));
        Assert.Equal("ArmyNormal", SpriteOf("Canvas/BG/ArmyButton"));
        Assert.True(Active("Canvas/ShopScene"));
        Assert.False(Active("Canvas/ArmyScene"));
        Run("click Canvas/BG/CloseButton");
        Assert.True(Active("Canvas/StartScene"));
        Assert.False(Active("Canvas/ShopScene"));
        Run("key escape");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void ThePrincePanelShowsAndSavesTheCount()
    {
        Preset("guide", 1);
        Start();
        Run("wait 5");
        string shown = TextOf(Army + "PrincePanel/PrinceText");
        Assert.Equal(((int)GameData.ins.prince.currentNumber).ToString(), shown);
        Assert.Equal(int.Parse(shown), Quantity(Items.Prince));
        Restart();
        // Princes keep growing across the restart, so only a lower bound holds.
        Assert.True(GameData.ins.prince.currentNumber >= int.Parse(shown));
    }

    [Fact]
    public void TrainingSpendsPrincesQueuesTheBatchAndShowsTheHint()
    {
        Preset("guide", 1);
        Start();
        Run("wait 12", "click " + Barrack0 + "TrainButton", "click " + Train + "Button100");
        double princes = GameData.ins.prince.currentNumber;
        Assert.Equal("训练", TextOf(Train + "TrainButton/Text"));
        Run("click " + Train + "TrainButton");
        // Princes grow while the click is handled, so the measured drop can fall a little short of
        // the 100 spent.
        Assert.InRange(princes - GameData.ins.prince.currentNumber, 90, 100);
        // Troops already trained plus those still queued; the sum is 100 however many have
        // finished.
        Assert.Equal(100, GameData.ins.trainingQuantity[0] + GameData.ins.barrackList[0].currentNumber);
        Assert.Equal("成功训练了100个甲兵", TextOf(Train + "HintText"));
        Assert.Equal(GameData.ins.trainingQuantity[0], PlayerPrefs.GetInt("train0", -1));
    }

    [Fact]
    public void UpgradingRaisesCapacityAndAttackAndSpendsTheCost()
    {
        Preset("guide", 1);
        Preset("itemQuantity32", 5);
        // Item 54 is gold.
        Preset("itemQuantity54", 250);
        Start();
        Run("click " + Barrack0 + "UpgradeButton");
        Assert.Equal("100<color=#FF0000>+100</color>", TextOf(Upgrade + "CapacityNumberText"));
        // the capacity takes 200 of the 250 gold, so the attack upgrade's 100 are no longer there
        Run("click " + Upgrade + "CapacityButton", "click " + Upgrade + "AttackButton");
        // 250 gold less 200 for capacity leaves 50; the attack upgrade is refused.
        Assert.Equal(50, Quantity(Items.Gold));
        Assert.Equal(100, Quantity(Items.Stone));
        Assert.Equal("甲兵：2级", TextOf(Barrack0 + "NameText"));
        Assert.Equal("0/200", TextOf(Barrack0 + "NumberText"));
        Assert.Equal("资源不足", TextOf(Upgrade + "CapacityButton/Text"));
        Assert.Equal("资源不足", TextOf(Upgrade + "AttackButton/Text"));
        // Gives the second run 1000 gold so that the attack upgrade, at 100, can be paid: 1000 -
        // 100 = 900.
        Preset("itemQuantity54", 1000);
        Restart();
        Run("click " + Barrack0 + "UpgradeButton", "click " + Upgrade + "AttackButton");
        Assert.Equal(900, Quantity(Items.Gold));
        Assert.Equal(0, Quantity(Items.BuJia));
        Restart();
        // One upgrade of each is kept: capacity from the first run, attack from the second.
        Assert.Equal(1, GameData.ins.barrackList[0].maxNumber);
        Assert.Equal(1, GameData.ins.barrackList[0].maxAttack);
    }

    [Fact]
    public void ARewardedAdFinishesTheQueuedTrainingAtOnce()
    {
        Preset("guide", 1);
        // Enough princes to pay for the batch at once, with no wait.
        Preset("princeCurrentNumber", 1000);
        Start();
        Run("click " + Barrack0 + "TrainButton", "click " + Train + "Button100", "click " + Train + "TrainButton", "click " + Train + "CloseButton");
        Run("click " + Barrack0 + "TrainNowButton", "click " + Army + "TrainNowPanel/AdvButton", "wait 0.1");
        Assert.Equal(0, GameData.ins.trainingQuantity[0]);
        Assert.Equal("100/100", TextOf(Barrack0 + "NumberText"));
        Assert.Equal(100, Quantity(Items.Armour));
        Assert.False(Active(Army + "TrainNowPanel"));
        Assert.False(Active(Barrack0 + "TrainText"));
    }

    [Fact]
    public void TheShopSellsForGoldSellsOutAndRestocksByAd()
    {
        Preset("guide", 1);
        Start();
        Run("click Canvas/BG/ShopButton");
        int key = GameData.ins.shopKeys[0];
        int number = GameData.ins.shopSellNumbers[0];
        // The slot's price is the unit price times the number sold in it.
        int price = GameData.ins.itemList[key].price * number;
        int had = GameData.ins.itemList[key].quantity;
        Assert.Equal(price + "两", TextOf("Canvas/ShopScene/Slot0/Button/Text"));
        Run("wait 2");
        // The shop count starts at 60:00, so 2 seconds later it reads 59:58 or thereabouts.
        Assert.StartsWith("59:5", TextOf("Canvas/ShopScene/TimeText"));
        Run("click Canvas/ShopScene/Slot0/Button");
        Assert.Equal("售罄", TextOf("Canvas/ShopScene/Slot0/Button/Text"));
        Assert.Contains("cannot click", Run("click Canvas/ShopScene/Slot0/Button"));
        // The starting 1000 gold less the slot's price.
        Assert.Equal((1000 - price).ToString(), TextOf("Canvas/BG/GoldText"));
        Assert.Equal(had + number, GameData.ins.itemList[key].quantity);
        Assert.Equal(1, GameData.ins.missionCount[1]);
        Run("click Canvas/ShopScene/RefreshButton", "wait 0.1");
        Assert.Equal(0, GameData.ins.shopIsSells[0]);
        Assert.EndsWith("两", TextOf("Canvas/ShopScene/Slot0/Button/Text"));
    }

    [Fact]
    public void TheBackpackListsOwnedItemsGrowsRowsSnapsAndShowsInfo()
    {
        Preset("guide", 1);
        for (int i = 0; i < 30; i++) Preset("itemQuantity" + i, 1);
        Start();
        Run("click Canvas/BG/KnapsackButton");
        Transform group = Find("Canvas/KnapsackScene/KnapsackScrollRect/Group").transform;
        Assert.Equal(32, group.childCount);
        Assert.Equal(875, group.GetComponent<RectTransform>().sizeDelta.y);
        // Released at 0.4, the list is left 3 seconds to settle on the nearest stop, 0.5, checked
        // to 2 decimal places.
        Run("swipe Canvas/KnapsackScene/KnapsackScrollRect 0.4", "wait 3");
        Assert.Equal(0.5f, Find("Canvas/KnapsackScene/KnapsackScrollRect").GetComponent<ScrollRect>().verticalNormalizedPosition, 2);
        Run("click Canvas/KnapsackScene/KnapsackScrollRect/Group/KnapsackItem(Clone)");
        Assert.True(Active("Canvas/ItemShow"));
        Assert.Equal("大砍刀", TextOf("Canvas/ItemShow/Panel/ItemImage/Text"));
        Assert.Equal("掉落关卡", TextOf("Canvas/ItemShow/Panel/DragTitleText"));
    }

    [Fact]
    public void GoldPlusTradesSilverForGoldAndGivesSilverByAd()
    {
        Preset("guide", 1);
        Preset("itemQuantity55", 150);
        Start();
        // 100 of the 150 silver buy 10000 gold: 1000 + 10000 = 11000, with 50 silver left.
        Run("click Canvas/BG/GoldPlusButton", "click Canvas/GoldPlus/Plus100Button");
        Assert.Equal("11000", TextOf("Canvas/BG/GoldText"));
        Assert.Equal("50", TextOf("Canvas/BG/SilverText"));
        // 50 silver are no longer enough for another 100.
        Assert.Contains("cannot click", Run("click Canvas/GoldPlus/Plus100Button"));
        Run("click Canvas/GoldPlus/SilverButton", "wait 0.1");
        // The 50 left plus an ad reward somewhere from 5 to 999.
        Assert.InRange(Quantity(Items.Silver), 55, 1049);
        Assert.Equal("银币[今日还可看9次]", TextOf("Canvas/GoldPlus/SilverButton/Text"));
        Run("click Canvas/GoldPlus/TestButton");
        // The test button adds 100 to the 11000.
        Assert.Equal(11100, Quantity(Items.Gold));
    }

    [Fact]
    public void ABattleSentDownALaneIsWonAndMarksTheLevel()
    {
        Preset("guide", 1);
        Start();
        WinLevel0();
        Assert.True(Active(Fight + "WinPanel"));
        Assert.True(int.Parse(TextOf(Fight + "ArmyScoreText")) > int.Parse(TextOf(Fight + "EnemyScoreText")));
        Assert.Equal(0, GameData.ins.barrackList[0].currentNumber);
        Assert.Equal(1, PlayerPrefs.GetInt("levelPassed0", 0));
        Run("click " + Fight + "WinPanel/CloseButton");
        Assert.Null(Find(Fight));
        Assert.Equal("starBright", SpriteOf("Canvas/WarScene/LevelPanel/Level0/Star"));
        Assert.True(Find("Canvas/BG/ArmyButton").GetComponent<Button>().enabled);
        NoException();
    }

    [Fact]
    public void VictoryGrantsGoldBooksAndShardsAndAnAdTriplesThem()
    {
        Preset("guide", 1);
        Start();
        WinLevel0();
        int books = Quantity(Items.SunZiBingFa);
        int shards = Quantity(Items.BuJia);
        // 1000 starting gold plus a 15 gold reward.
        Assert.Equal(1015, Quantity(Items.Gold));
        Assert.InRange(books, 1, 2);
        Assert.InRange(shards, 1, 6);
        Run("click " + Fight + "WinPanel/AdvButton", "wait 0.1");
        // The ad triples the reward: 1000 + 3 × 15 = 1045.
        Assert.Equal(1045, Quantity(Items.Gold));
        Assert.Equal(3 * books, Quantity(Items.SunZiBingFa));
        Assert.Equal(3 * shards, Quantity(Items.BuJia));
        Assert.Contains("cannot click", Run("click " + Fight + "WinPanel/AdvButton"));
    }

    [Fact]
    public void AnAdThatIsNotReadyShowsTheFailureImageAndGrantsNothing()
    {
        Preset("guide", 1);
        Start();
        Run("click Canvas/BG/ShopButton", "click Canvas/ShopScene/Slot0/Button");
        // Set only after the purchase, so the buy goes through and the refresh is the ad that
        // fails.
        Polymer.PolyBaseApi.rewardReady = false;
        Run("click Canvas/ShopScene/RefreshButton");
        Assert.True(Active("Canvas/AdvFailImage"));
        Run("wait 1.1");
        Assert.False(Active("Canvas/AdvFailImage"));
        // The failed ad leaves the sold slot as it was.
        Assert.Equal(1, GameData.ins.shopIsSells[0]);
    }

    [Fact]
    public void TheTutorialWaitsForPrincesPausesTheBattleAndIsSavedAtTheEnd()
    {
        Start();
        Run("click Canvas/StartScene/StartButton", "click Canvas/Guide/Page0/Button");
        Assert.False(Find(Army + "ArmyScrollRect").GetComponent<ScrollRect>().enabled);
        // The tutorial waits here for the princes to build up before its next page.
        Run("wait 25");
        Assert.True(Active("Canvas/Guide/Page1"));
        Run("wait 6");
        Assert.True(Active("Canvas/Guide/Page2"));
        for (int i = 2; i <= 8; i++) Run("click Canvas/Guide/Page" + i + "/Button");
        Assert.Equal(100, GameData.ins.trainingQuantity[0] + GameData.ins.barrackList[0].currentNumber);
        Assert.True(Active(Fight + "Guide(Clone)"));
        Run("wait 5");
        // The tutorial pauses the battle, so no enemy has come in yet.
        Assert.Equal(0, Time.timeScale);
        Assert.Empty(FightController.ins.enemyFightControllers);
        Run("click " + Fight + "Guide(Clone)/CloseButton", "click Canvas/Guide/Page9/Button", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Run("click " + Fight + "GuideButton", "wait 0.1");
        Assert.Equal(0, Time.timeScale);
        Run("click " + Fight + "Guide(Clone)/CloseButton", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Run("click Canvas/BG/CloseButton", "click " + Fight + "ClosePanel/YesButton", "click Canvas/Guide/Page10/Button");
        Assert.False(Active("Canvas/Guide"));
        Restart();
        Assert.Equal(1, GameData.ins.guide);
        Assert.Equal(100, GameData.ins.trainingQuantity[0] + GameData.ins.barrackList[0].currentNumber);
    }

    [Fact]
    public void AnEmptyFieldWithWavesLeftGetsThemAndTheBattleEnds()
    {
        Preset("guide", 1);
        Start();
        Run("click Canvas/BG/WarButton", "click Canvas/WarScene/LevelPanel/Level0", "wait 3.2");
        FightController fight = FightController.ins;
        // Three enemies are on the field 3.2 seconds after the level starts.
        Assert.Equal(3, fight.enemyFightControllers.Count);
        fight.enemyGroups.Clear();
        fight.enemyGroups.Add(new EnemyGroup { id = 0, number = 5, level = 0 });
        fight.enemyGroups.Add(new EnemyGroup { id = 1, number = 5, level = 0 });
        foreach (EnemyFightController enemy in fight.enemyFightControllers.ToArray()) UnityEngine.Object.Destroy(enemy.gameObject);
        // With the field emptied by hand, both waves left must come in: two groups give two
        // enemies.
        Run("wait 4.2");
        Assert.Empty(fight.enemyGroups);
        Assert.Equal(2, fight.enemyFightControllers.Count);
        NoException();
        Run("wait 35");
        Assert.True(Active(Fight + "LosePanel"));
        Run("click " + Fight + "LosePanel/RetryButton", "wait 3.2");
        // The retry builds a new fight with a new controller, which puts its three enemies out
        // again.
        Assert.NotSame(fight, FightController.ins);
        Assert.Equal(3, FightController.ins.enemyFightControllers.Count);
    }
}
