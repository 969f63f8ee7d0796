/*
 * Displays one barrack's level and troop count and opens the shared train, upgrade or train-now
 * panel after storing this barrack in GameData. Changes to the count are written through
 * FileManager. For ids below 5 the count is also copied into the linked item and saved, while
 * UpdateCurrentNumber copies the item's quantity back into the barrack.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兵营格子，id与barrackList的下标相同。兵营0-4的兵也是物品49-53，两者保持相等并保存。
/// </summary>
public class BarrackController : MonoBehaviour
{
    public int id;
    public Text nameText;
    public Text numberText;
    public GameObject trainPanelGO;
    public GameObject upgradePanelGO;
    public GameObject trainNowPanelGO;
    private Barrack barrack;

    void Awake()
    {
        // This reads id, so id has to be set before Awake runs.
        barrack = GameData.ins.barrackList[id];
    }

    void Start()
    {
        SaveItemNumber();
        UpdateUpgrade();
    }

    //训练按钮
    public void TrainButton()
    {
        GameData.ins.isTrainingBarrack = barrack;
        trainPanelGO.SetActive(true);
    }

    //升级按钮
    public void UpgradeButton()
    {
        GameData.ins.isUpgradingBarrack = barrack;
        upgradePanelGO.SetActive(true);
    }

    //立即训练按钮
    public void TrainNowButton()
    {
        GameData.ins.isTrainingBarrack = barrack;
        trainNowPanelGO.SetActive(true);
    }

    //训练出的兵入营后保存
    public void UpdateTrainCurrentNumber()
    {
        GameData.ins.fileManager.ChangeTrainFile();
        SaveItemNumber();
        UpdateUpgrade();
    }

    //派出n个兵出战
    public void UpdateFightCurrentNumber(int n)
    {
        // The count drops first, so the train file and the copied item both get the new value.
        barrack.currentNumber -= n;
        GameData.ins.fileManager.ChangeTrainFile(id);
        SaveItemNumber();
        UpdateUpgrade();
    }

    //物品49-53变化后同步兵营数量
    public void UpdateCurrentNumber()
    {
        barrack.currentNumber = GameData.ins.itemList[id + (int)GameData.ItemEnum.Armour].quantity;
        GameData.ins.fileManager.ChangeTrainFile(id);
        UpdateUpgrade();
    }

    //刷新等级和容量
    public void UpdateUpgrade()
    {
        // maxNumber is a level index shown plus one: 0 shows as "1级", and the capacity comes from
        // capacityData at that same index.
        nameText.text = barrack.chineseName + "：" + (barrack.maxNumber + 1) + "级";
        numberText.text = barrack.currentNumber + "/" + barrack.capacityData[barrack.maxNumber];
    }

    private void SaveItemNumber()
    {
        if (id < 5)
        {
            GameData.ins.itemList[id + (int)GameData.ItemEnum.Armour].quantity = barrack.currentNumber;
            GameData.ins.fileManager.ChangeItemFile(id + (int)GameData.ItemEnum.Armour);
        }
    }
}
