/*
 * Loads saved progress from PlayerPrefs into the shared GameData singleton at startup and writes
 * single values back whenever gameplay changes them. Awake first seeds starter item amounts and
 * the first mission, resets tutorial progress if the tutorial was never finished, then runs each
 * Init method to copy stored values into GameData arrays. The Save and Change methods are called
 * by other scripts after they have already updated GameData, so each one only copies the current
 * in-memory value to its key. GameData.ins and its arrays must already be created before this
 * Awake runs.
 */
using UnityEngine;

public class FileManager : MonoBehaviour
{
    /// <summary>
    /// Scratch reference reused by the barrack save methods; it holds no state between calls.
    /// </summary>
    private Barrack barrack;

    void Awake()
    {
        // Defaults are written only when a key is missing, so a returning player's amounts are
        // kept; InitItemFile below then reads them back.
        if (!PlayerPrefs.HasKey("itemQuantity46"))
            PlayerPrefs.SetInt("itemQuantity46", 200);
        if (!PlayerPrefs.HasKey("itemQuantity47"))
            PlayerPrefs.SetInt("itemQuantity47", 200);
        if (!PlayerPrefs.HasKey("itemQuantity54"))
            PlayerPrefs.SetInt("itemQuantity54", 1000);
        if (!PlayerPrefs.HasKey("mission0"))
            PlayerPrefs.SetInt("mission0", 1);
        // Any stored guide value other than 1 counts as an unfinished tutorial, so barrack 0 is
        // marked unbuilt and emptied and the three starter items are forced back to their starting
        // amounts.
        if (!PlayerPrefs.HasKey("guide") || PlayerPrefs.GetInt("guide", 0) != 1)
        {
            GameData.ins.guide = 0;
            PlayerPrefs.SetInt("guide", 0);
            PlayerPrefs.SetInt("isBuilded0", 0);
            PlayerPrefs.SetInt("currentNumber0", 0);
            PlayerPrefs.SetInt("itemQuantity46", 200);
            PlayerPrefs.SetInt("itemQuantity47", 200);
            PlayerPrefs.SetInt("itemQuantity54", 1000);
        }
        else
        {
            GameData.ins.guide = 1;
        }
        // The key keeps the "Sliver" spelling, matching SaveRewardSilverTime, so load and save use
        // the same entry; a missing value starts at 10.
        GameData.ins.rewardSilverTime = PlayerPrefs.GetInt("rewardSliverTime", 10);
        InitItemFile();
        InitBarrackFile();
        InitPrinceFile();
        InitTimeFile();
        InitShopFile();
        InitLevelPassedFile();
        InitMissionFile();
        InitTrainingFile();
    }

    //保存免费抽奖次数
    public void SaveRewardSilverTime()
    {
        PlayerPrefs.SetInt("rewardSliverTime", GameData.ins.rewardSilverTime);
    }

    //初始化关闭游戏时间
    private void InitTimeFile()
    {
        // "-1" and -1 are stored when nothing was saved yet, letting readers of closeTime and
        // shopTime tell a first run apart.
        GameData.ins.closeTime = PlayerPrefs.GetString("closeTime", "-1");
        GameData.ins.shopTime = PlayerPrefs.GetInt("shopTime", -1);
    }

    //保存关闭游戏时间
    public void SaveTimeFile()
    {
        PlayerPrefs.SetString("closeTime", GameData.ins.closeTime);
        PlayerPrefs.SetInt("shopTime", GameData.ins.shopTime);
    }

    //初始化商店文件
    private void InitShopFile()
    {
        // Reads exactly 25 slots, so the three shop arrays must hold at least 25 entries; missing
        // slots load as -1.
        for (int i = 0; i < 25; i++)
        {
            GameData.ins.shopKeys[i] = PlayerPrefs.GetInt("shopKeys" + i, -1);
            GameData.ins.shopSellNumbers[i] = PlayerPrefs.GetInt("shopSellNumbers" + i, -1);
            GameData.ins.shopIsSells[i] = PlayerPrefs.GetInt("shopIsSell" + i, -1);
        }
    }

    //保存商店文件
    public void SaveShopFile()
    {
        // Saving follows shopKeys.Length while loading always reads 25, so the two agree only when
        // the array has 25 entries.
        for (int i = 0; i < GameData.ins.shopKeys.Length; i++)
        {
            PlayerPrefs.SetInt("shopKeys" + i, GameData.ins.shopKeys[i]);
            PlayerPrefs.SetInt("shopSellNumbers" + i, GameData.ins.shopSellNumbers[i]);
            PlayerPrefs.SetInt("shopIsSell" + i, GameData.ins.shopIsSells[i]);
        }
    }

    //保存商店文件售罄情况
    public void SaveShopIsSellFile(int i)
    {
        // Only marks a slot sold out; nothing here clears the flag.
        PlayerPrefs.SetInt("shopIsSell" + i, 1);
    }

    //初始化兵营文件
    void InitBarrackFile()
    {
        Barrack[] barracks = GameData.ins.barrackList;
        for (int i = 0; i < barracks.Length; i++)
        {
            // Keys are suffixed with the array index, so barrack i is stored under "isBuilded" +
            // i, while the later save methods use barrack.id; the two match only when each id
            // equals its index.
            barracks[i].isBuilded = PlayerPrefs.GetInt("isBuilded" + i, 0);
            barracks[i].currentNumber = PlayerPrefs.GetInt("currentNumber" + i, 0);
            barracks[i].maxNumber = PlayerPrefs.GetInt("maxNumber" + i, 0);
            barracks[i].maxAttack = PlayerPrefs.GetInt("maxAttack" + i, 0);
        }
        GameData.ins.barrackList = barracks;
    }

    //创建兵营后保存
    public void ChangeBuildFile()
    {
        // Reads whichever barrack GameData marks as being built, so the caller must set
        // isBuildingBarrack first.
        barrack = GameData.ins.isBuildingBarrack;
        PlayerPrefs.SetInt("isBuilded" + barrack.id, 1);
    }

    //升级兵营容量后保存
    public void UpgradeCapacityFile()
    {
        barrack = GameData.ins.isUpgradingBarrack;
        PlayerPrefs.SetInt("maxNumber" + barrack.id, barrack.maxNumber);
    }

    //升级兵营攻击力后保存
    public void UpgradeAttackFile()
    {
        barrack = GameData.ins.isUpgradingBarrack;
        PlayerPrefs.SetInt("maxAttack" + barrack.id, barrack.maxAttack);
    }

    //训练士兵后保存
    public void ChangeTrainFile()
    {
        barrack = GameData.ins.isTrainingBarrack;
        PlayerPrefs.SetInt("currentNumber" + barrack.id, barrack.currentNumber);
    }

    //回收士兵后 保存
    public void ChangeTrainFile(int id)
    {
        // Overload used when the barrack is known by index rather than through isTrainingBarrack.
        PlayerPrefs.SetInt("currentNumber" + id, GameData.ins.barrackList[id].currentNumber);
    }

    //物品文件
    private void InitItemFile()
    {
        Item[] items = GameData.ins.itemList;
        for (int i = 0; i < items.Length; i++)
        {
            // Items without a saved quantity load as 0.
            items[i].quantity = PlayerPrefs.GetInt("itemQuantity" + i, 0);
        }
        GameData.ins.itemList = items;
    }

    //切换物品数据后保存
    public void ChangeItemFile(int id)
    {
        PlayerPrefs.SetInt("itemQuantity" + id, GameData.ins.itemList[id].quantity);
    }

    //王子文件
    void InitPrinceFile()
    {
        Prince prince = GameData.ins.prince;
        prince.currentNumber = PlayerPrefs.GetInt("princeCurrentNumber", 0);
        prince.maxNumber = PlayerPrefs.GetInt("princeMaxNumber", 0);
        GameData.ins.prince = prince;
    }

    //精灵王子数量变化则保存
    public void ChangePrinceNumberFile()
    {
        Prince prince = GameData.ins.prince;
        int n = (int)prince.currentNumber;
        // The prince count is kept in two places, the prince record and the Prince item slot; both
        // are updated here so they stay equal.
        GameData.ins.itemList[(int)GameData.ItemEnum.Prince].quantity = n;
        ChangeItemFile((int)GameData.ItemEnum.Prince);
        PlayerPrefs.SetInt("princeCurrentNumber", n);
        // The "itemQuantity48" key is also written directly with the same value.
        PlayerPrefs.SetInt("itemQuantity48", n);
    }

    //精灵王子集市等级变化则保存
    public void ChangePrinceLevelFile()
    {
        Prince prince = GameData.ins.prince;
        PlayerPrefs.SetInt("princeMaxNumber", prince.maxNumber);
    }

    //关卡文件
    private void InitLevelPassedFile()
    {
        for (int i = 0; i < 200; i++)
        {
            // Any nonzero stored value loads as 1, so levelPassed holds only 0 or 1 for levels 0
            // to 199.
            if (PlayerPrefs.GetInt("levelPassed" + i, 0) == 0)
            {
                GameData.ins.levelPassed[i] = 0;
            }
            else
            {
                GameData.ins.levelPassed[i] = 1;
            }
        }
    }

    //关卡通过后保存
    public void SaveLevelPassedFile(int level)
    {
        PlayerPrefs.SetInt("levelPassed" + level, 1);
    }

    //任务文件
    private void InitMissionFile()
    {
        // Eight missions are loaded; the two GameData mission arrays must hold at least 8 entries.
        for (int i = 0; i < 8; i++)
        {
            GameData.ins.missionFile[i] = PlayerPrefs.GetInt("mission" + i, 0);
            GameData.ins.missionCount[i] = PlayerPrefs.GetInt("missionCount" + i, 0);
        }
    }

    //完成任务后保存
    public void SaveMissionFile(int i)
    {
        PlayerPrefs.SetInt("mission" + i, GameData.ins.missionFile[i]);
    }

    //任务计数后保存
    public void SaveMissionCountFile(int i)
    {
        PlayerPrefs.SetInt("missionCount" + i, GameData.ins.missionCount[i]);
    }

    //训练数量文件
    private void InitTrainingFile()
    {
        // Ten training counters are loaded, defaulting to 0.
        for (int i = 0; i < 10; i++)
        {
            GameData.ins.trainingQuantity[i] = PlayerPrefs.GetInt("train" + i, 0);
        }
    }

    //训练数量变化后保存
    public void SaveTrainingFile(int i)
    {
        PlayerPrefs.SetInt("train" + i, GameData.ins.trainingQuantity[i]);
    }

    //通过新手引导保存
    public void SaveGuideFile()
    {
        // Once written, the next Awake takes the else branch and skips the tutorial reset.
        PlayerPrefs.SetInt("guide", 1);
    }
}
