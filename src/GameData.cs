/*
 * Keeps the shared game state on a static instance, taking item, barrack, prince and enemy data
 * from the JsonManager in Awake and creating the shop, level, mission and training arrays. Start
 * measures the seconds since the saved closeTime and starts a coroutine that ticks about once a
 * second. Each tick checks for a new calendar day, credits shop time, prince growth and barrack
 * training, saves through fileManager, refreshes the prince and shop UI, and rewrites closeTime to
 * now. Because closeTime is rewritten every tick, a gap of two seconds or more is read as time
 * away and credited in one block.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameData : MonoBehaviour
{
    public enum ItemEnum
    {
        DaKanDao, HuanShouDao, JinFengDao, YuLinZiJinDao, LongFengRiYueDao, QingLongYanYueDao,
        BingPoHanGuangDao, TianHuanCangLongBaoDao, HongYingQiang, LiangRenQiang, HuoJianQiang,
        ZhangBaSheMao, ShePanYinQiang, PanLongJinQiang, LongFengZaoJinQiang, BaWangFengHuangQiang,
        ShaLiFei, TieZongMa, QingLongJu, WuSunMa, WuYunTaXue,
        HanXueBaoMa, ShanDianBaiLongJu, ZhaoYeYuShiZi, SanBanFu, XuanHuaFu,
        FengTouShuangFu, KaiShanDaFu, PiDiZhiFu, PoTianShenFu, YuanShenJinGuFu,
        HuFuMieMoFu, BuJia, SuoZiJia, GuangMingJia, YanYeJia,
        ZiTengJia, ZhuQueKai, GuiBeiLongLinJia, JinSiRuanJia, SunZiBingFa,
        TaiGongBingFa, HuoLongShenQiZhenFa, SanShiLiuJi, FenHouBaZhenBingFaTu, ZengHuZhiBingYuLu,
        Stone, Wood, Prince, Armour, Knife, Pike, Cavalry, Crazy, Gold, Silver
    }


    public Sprite[] itemSprites;
    public Sprite[] iconSprites;

    public Sprite grayButtonSprite;
    public Sprite greenButtonSprite;


    public JsonManager jsonManager;
    public FileManager fileManager;
    public BGController bgController;

    public Item[] itemList;
    public Barrack[] barrackList;
    public Prince prince;
    public Enemy[] enemy;

    public PrinceController princeController;
    public BarrackController[] barrackControllers;
    public Barrack isBuildingBarrack;
    public Barrack isUpgradingBarrack;
    public Barrack isTrainingBarrack;

    public ShopController shopController;

    public Material grayMaterial;

    /// <summary>
    /// Set in Awake. Other scripts reach the shared state through it, so it is null until this
    /// Awake has run.
    /// </summary>
    public static GameData ins;

    public int[] levelPassed;
    public Sprite starBrightSprite;
    public Sprite starDarkSprite;

    public GoldPlus goldPlus;

    public int rewardSilverTime;

    private string time1;
    public string closeTime;

    public int passTime;
    public int shopTime; //商店计时器

    public int[] shopKeys; //商店
    public int[] shopSellNumbers; //商店
    public int[] shopIsSells; //商店


    //每日任务
    public List<int> enemyKillIDs;
    public List<int> enemyKillQuantitys;
    public List<int> enemyKillLevels;

    public int[] missionFile;
    public int[] missionCount;

    //训练数量
    public int[] trainingQuantity;
    private double[] trainProgress = new double[10];//训练中一个兵已完成的部分

    //引导判定
    public int guide;

    private void Awake()
    {
        ins = this;
        shopController.itemControllers = shopController.GetComponentsInChildren<ItemController>();
        // Found by object name, so a JsonManager object must be in the scene. The arrays taken
        // from it are references, so edits made here also change the JsonManager's copies.
        jsonManager = GameObject.Find("JsonManager").GetComponent<JsonManager>();
        itemList = jsonManager.itemList;
        barrackList = jsonManager.barrackList;
        prince = jsonManager.prince;
        enemy = jsonManager.enemy;

        // Fresh arrays are made here: 25 shop slots, 200 levels, 8 missions and 10 barracks, the
        // counts the loops below assume. Anything written into these fields before Awake is
        // replaced.
        shopKeys = new int[25];
        shopSellNumbers = new int[25];
        shopIsSells = new int[25];

        levelPassed = new int[200];

        missionFile = new int[8];
        missionCount = new int[8];

        trainingQuantity = new int[10];
    }

    private void Start()
    {
        // closeTime "-1" marks a first run with no saved time. Otherwise the first tick adds the
        // time spent offline to the shop timer.
        if (closeTime != "-1")
        {
            // Convert.ToDateTime parses with the current culture, the same culture
            // DateTime.Now.ToString uses to write closeTime.
            System.DateTime close = System.Convert.ToDateTime(closeTime);
            System.DateTime now = System.DateTime.Now;

            System.TimeSpan closeSpan = new System.TimeSpan(close.Ticks);
            System.TimeSpan nowSpan = new System.TimeSpan(now.Ticks);

            // The coroutine recomputes passTime from closeTime on its first tick, so this value
            // holds only until then.
            passTime = (int)nowSpan.Subtract(closeSpan).TotalSeconds;
        }
        else
        {
            passTime = 0;
            shopTime = 0;
            // Writing closeTime now gives the coroutine a parsable time and makes the first tick
            // count about zero elapsed seconds.
            closeTime = System.DateTime.Now.ToString();
        }


        StartCoroutine("ShopTimeDecreasePerSecond");



    }

    private void Update()
    {


        if(Input.GetMouseButtonDown(1))
        {
            System.DateTime time1 = System.Convert.ToDateTime(this.time1);
            System.DateTime time2 = System.DateTime.Now;

            System.TimeSpan ts1 = new System.TimeSpan(time1.Ticks);
            System.TimeSpan ts2 = new System.TimeSpan(time2.Ticks);

            string passMinutes = ts2.Subtract(ts1).TotalMinutes.ToString();
            Debug.Log(passMinutes);
            string passSeconds = ts2.Subtract(ts1).TotalSeconds.ToString();
            Debug.Log(passSeconds);




            for (int i = 0; i < 8; i++)
            {
                Debug.Log(missionFile[i]);
                Debug.Log(missionCount[i]);
            }
        }

        
    }

    IEnumerator ShopTimeDecreasePerSecond()
    {
        yield return new WaitForSeconds(0.1f);

        while (true)
        {
            // The day check runs before closeTime is refreshed below. It therefore compares today
            // with the date of the previous tick, or with the saved date on the first tick after
            // launch.
            PassOneDayCheck();

            System.DateTime t0 = System.Convert.ToDateTime(closeTime);
            System.DateTime t1 = System.DateTime.Now;

            System.TimeSpan ts0 = new System.TimeSpan(t0.Ticks);
            System.TimeSpan ts1 = new System.TimeSpan(t1.Ticks);

            // closeTime is rewritten every tick, so during play this is about 1. The cast to int
            // drops fractions.
            passTime = (int)ts1.Subtract(ts0).TotalSeconds;

            // A gap of 2 s or more is credited in one block. After 300 s away, shopTime gains 300
            // and the prince count gains 300 times the rate at index maxNumber.
            if (passTime >= 2)
            {
                shopTime += passTime;
                prince.currentNumber += prince.princeIncreasePerSecond[prince.maxNumber] * passTime;

                for(int i = 0; i < 10; i++)
                {
                    if(trainingQuantity[i] != 0)
                    {
                        // Units finished while away are passTime / trainConversion. With 300 s and
                        // 2 s per unit that is 150, so a queue of 100 completes and clears, while
                        // a queue of 200 keeps 50.
                        if(trainingQuantity[i] < passTime / barrackList[i].trainConversion)
                        {
                            barrackList[i].currentNumber += trainingQuantity[i];
                            // missionCount[3] tallies every trained unit and is saved once per
                            // tick, after the loops.
                            missionCount[3] += trainingQuantity[i];
                            trainingQuantity[i] = 0;
                            fileManager.SaveTrainingFile(i);

                            isTrainingBarrack = barrackList[i];
                            barrackControllers[barrackList[i].id].UpdateTrainCurrentNumber();
                        }
                        else
                        {
                            barrackList[i].currentNumber += (int)(passTime / barrackList[i].trainConversion);
                            missionCount[3] += (int)(passTime / barrackList[i].trainConversion);
                            trainingQuantity[i] -= (int)(passTime / barrackList[i].trainConversion);
                            fileManager.SaveTrainingFile(i);

                            isTrainingBarrack = barrackList[i];
                            barrackControllers[barrackList[i].id].UpdateTrainCurrentNumber();
                        }
                    }
                }
            }
            else
            {
                // A normal tick adds exactly one second of shop time and prince growth.
                shopTime++;
                prince.currentNumber += prince.princeIncreasePerSecond[prince.maxNumber];
            }


            // Per-second training, using the same seconds-per-unit rate. trainProgress keeps the
            // part of a unit trained so far, so at 2 s per unit one unit finishes every second tick.
            for(int i = 0; i < 10; i++)
            {
                // TrainText is looked up under each barrack controller every tick and shown. It is
                // hidden again when its queue is empty or has just finished.
                GameObject __trainTextGO = barrackControllers[i].transform.Find("TrainText").gameObject;
                __trainTextGO.SetActive(true);

                if (trainingQuantity[i] != 0)
                {
                    trainProgress[i] += 1d / barrackList[i].trainConversion;
                    int step = (int)trainProgress[i];
                    trainProgress[i] -= step;
                    // When the finished units cover the rest of the queue, only the remaining
                    // quantity is added, the queue drops to 0 and the timer text is hidden.
                    if (trainingQuantity[i] <= step)
                    {
                        barrackList[i].currentNumber += trainingQuantity[i];
                        missionCount[3] += trainingQuantity[i];
                        trainingQuantity[i] = 0;
                        fileManager.SaveTrainingFile(i);

                        isTrainingBarrack = barrackList[i];
                        barrackControllers[barrackList[i].id].UpdateTrainCurrentNumber();
                        barrackControllers[barrackList[i].id].UpdateUpgrade();

                        __trainTextGO.SetActive(false);
                    }
                    else
                    {
                        barrackList[i].currentNumber += step;
                        missionCount[3] += step;
                        trainingQuantity[i] -= step;
                        fileManager.SaveTrainingFile(i);

                        isTrainingBarrack = barrackList[i];
                        barrackControllers[barrackList[i].id].UpdateTrainCurrentNumber();
                        barrackControllers[barrackList[i].id].UpdateUpgrade();
                    }
                    // Remaining seconds are quantity times seconds per unit, shown as zero-padded
                    // mm:ss after the prefix. For example, 7 units at 20 s give 140 s, displayed
                    // as 02:20.
                    double __leftTime = trainingQuantity[i] * barrackList[i].trainConversion;
                    __trainTextGO.GetComponent<Text>().text = "训练中：";
                    if ((int)__leftTime / 60 < 10)
                    {
                        __trainTextGO.GetComponent<Text>().text += "0" + (int)__leftTime / 60 + ":";
                    }
                    else
                    {
                        __trainTextGO.GetComponent<Text>().text += (int)__leftTime / 60 + ":";
                    }

                    if ((int)__leftTime % 60 < 10)
                    {
                        __trainTextGO.GetComponent<Text>().text += "0" + (int)__leftTime % 60;
                    }
                    else
                    {
                        __trainTextGO.GetComponent<Text>().text += (int)__leftTime % 60;
                    }
                }
                else
                {
                    __trainTextGO.SetActive(false);
                }
            }


            fileManager.SaveMissionCountFile(3);

            princeController.UpdatePrincePanel();

            // Refreshing and saving closeTime every tick is what lets a later launch measure the
            // time away and lets the next day check compare dates.
            closeTime = System.DateTime.Now.ToString();
            fileManager.SaveTimeFile();
            shopController.RefreshTimeText(shopTime);

            yield return new WaitForSeconds(1f);

        }
    }


    /// <summary>
    /// Both dates are written as invariant yyyy/MM/dd, so the split always gives year, month and
    /// day. The three tests fire only when now is a later calendar date, so a clock set back never
    /// triggers them. Because closeTime is refreshed every second, the reset runs once, on the
    /// first tick after the date changes.
    /// </summary>
    public void PassOneDayCheck()
    {
        string closeDay = System.Convert.ToDateTime(closeTime).ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
        string nowDay = System.DateTime.Now.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);

        string[] closeDayArray = closeDay.Split('/');
        string[] nowDayArray = nowDay.Split('/');

        int closeDayYear = int.Parse(closeDayArray[0]);
        int closeDayMonth = int.Parse(closeDayArray[1]);
        int closeDayDay = int.Parse(closeDayArray[2]);

        int nowDayYear = int.Parse(nowDayArray[0]);
        int nowDayMonth = int.Parse(nowDayArray[1]);
        int nowDayDay = int.Parse(nowDayArray[2]);

        bool __passOneDay = false;

        if(nowDayYear > closeDayYear)
        {
            __passOneDay = true;
        }

        if(nowDayYear == closeDayYear && nowDayMonth > closeDayMonth)
        {
            __passOneDay = true;
        }

        if(nowDayYear == closeDayYear && nowDayMonth == closeDayMonth && nowDayDay > closeDayDay)
        {
            __passOneDay = true;
        }

        if(__passOneDay)
        {
            ChangeOnDayPassEvent();
        }
    }

    /// <summary>
    /// The daily reset restores ten silver rewards, clears and saves missions 0 to 6, then sets
    /// mission 0 to 1. Index 7 is left as it was.
    /// </summary>
    public void ChangeOnDayPassEvent()
    {
        rewardSilverTime = 10;


        fileManager.SaveRewardSilverTime();

        for (int i = 0; i < 7; i++)
        {
            missionFile[i] = 0;
            fileManager.SaveMissionFile(i);

            missionCount[i] = 0;
            fileManager.SaveMissionCountFile(i);
        }

        missionFile[0] = 1;
        fileManager.SaveMissionFile(0);
    }
}
