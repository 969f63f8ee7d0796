/*
 * Keeps the 25 offers in GameData's shopKeys, shopSellNumbers and shopIsSells arrays, restocks
 * them when the given seconds reach 3600 or the shop was never stocked, and shows the time left as
 * mm:ss.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店：25个格子，到时或看广告刷新
/// </summary>
public class ShopController : MonoBehaviour
{
    public ItemController[] itemControllers;
    public Text timeText;
    //刷新间隔（秒）
    private const int refreshTime = 3600;

    private void OnEnable()
    {
        // -1 in the first key marks a shop that was never stocked, so there is nothing to draw
        // yet.
        if (GameData.ins.shopKeys[0] != -1)
        {
            InitTimeText();
        }
    }

    //每秒刷新倒计时，到时或从未进货则进货
    public void RefreshTimeText(int shopTime)
    {
        if (shopTime >= refreshTime || GameData.ins.shopKeys[0] == -1)
        {
            RefreshShop();
            shopTime = 0;
        }
        int left = refreshTime - shopTime;
        // Example: shopTime 125 leaves 3475 s, which shows as "57:55"; when shopTime is 0 it shows
        // "60:00".
        timeText.text = (left / 60 < 10 ? "0" : "") + left / 60 + ":" + (left % 60 < 10 ? "0" : "") + left % 60;
    }

    //重绘25个格子，购买按钮随金币变化
    public void InitTimeText()
    {
        for (int i = 0; i < itemControllers.Length; i++)
        {
            itemControllers[i].ShowItemForSale(GameData.ins.shopKeys[i], GameData.ins.shopSellNumbers[i], GameData.ins.shopIsSells[i], i);
        }
    }

    //看广告立即刷新
    public void RewardRefreshShop()
    {
        // Passing the full interval forces the restock branch.
        RefreshTimeText(refreshTime);
    }

    private void RefreshShop()
    {
        for (int i = 0; i < GameData.ins.shopKeys.Length; i++)
        {
            int key;
            do
            {
                // Items priced 0 are rerolled, so they are never offered.
                key = Random.Range(0, GameData.ins.itemList.Length);
            } while (GameData.ins.itemList[key].price == 0);
            GameData.ins.shopKeys[i] = key;
            // Random.Range with ints excludes the upper bound, so each offer holds 1 to 10.
            GameData.ins.shopSellNumbers[i] = Random.Range(1, 11);
            GameData.ins.shopIsSells[i] = 0;
        }
        GameData.ins.fileManager.SaveShopFile();
        GameData.ins.shopTime = 0;
        InitTimeText();
    }
}
