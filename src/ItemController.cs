/*
 * Defines the item record and a UI slot that shows one item by index into GameData.itemList, used
 * for requirement checks, inventory counts and shop entries. The Show methods load the item and
 * sprite for an index and fill the icon and number text; an index of -1 hides the slot. Later
 * calls read state left by those methods: BuyItem uses the price and sell count stored by
 * ShowItemForSale, and ChangeItemValue and ChangeDragItemValue parse the shown number as the
 * amount to subtract or add. Every quantity change is written to GameData and then persisted
 * through its FileManager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plain data record filled by LitJson from the item JSON; quantity is then overwritten from saved
/// progress by FileManager.
/// </summary>
public class Item
{
    public int id;
    public string name;
    public int quantity;
    public string dragLocation;
    public int price;
}

public class ItemController : MonoBehaviour
{
    //接收的物品
    public Item item;
    //对应的图标
    private Sprite itemSprite;
    //显示的渲染器
    public Image itemImage;
    //显示的文本
    public Text itemText;
    //售卖的数量
    public int sellNumber;
    //要支付的价格
    private int price;
    //显示的面板
    private Transform itemShowPanelTransform;

    //参数是物品种类
    void InitItem(int i)
    {
        // Both lookups use the same index, so itemSprites must be ordered like itemList.
        item = GameData.ins.itemList[i];
        itemSprite = GameData.ins.itemSprites[i];
    }

    //返回值是物品数量是否足够
    public bool ShowItemIsEnough(int i, int itemNeed)
    {
        //物品设置为-1能隐藏物品
        if (i == -1)
        {
            itemText.text = "0";
            gameObject.SetActive(false);
            return true;
        }
        //-1以上的数字能激活物品
        gameObject.SetActive(true);
        InitItem(i);
        itemImage.sprite = itemSprite;
        itemText.text = itemNeed.ToString();
        // The number shown is the amount needed, not the amount owned; for example needing 5 with
        // 3 owned turns the text red and returns false.
        if (itemNeed <= item.quantity)
        {
            itemText.color = Color.black;
            return true;
        }
        else
        {
            itemText.color = Color.red;
            return false;
        }
    }

    public void ShowItem(int i)
    {
        if (i == -1)
        {
            itemText.text = "0";
            gameObject.SetActive(false);
            return;
        }
        InitItem(i);
        itemImage.sprite = itemSprite;
        // Text is cleared because this overload shows only the icon.
        itemText.text = string.Empty;
    }

    //第二个参数是商店物品数量
    public void ShowItem(int i, int quantity)
    {
        if (i == -1)
        {
            itemText.text = "0";
            gameObject.SetActive(false);
            return;
        }
        InitItem(i);
        itemImage.sprite = itemSprite;
        itemText.text = quantity.ToString();
    }

    //更改展示的物品的数量
    public void ChangeItemText(int quantity)
    {
        itemText.text = quantity.ToString();
    }

    //隐藏物品并设置为0
    public void HideItem()
    {
        itemText.text = "0";
        gameObject.SetActive(false);
    }

    //展示物品的数量
    public void ShowItemQuantity(int i)
    {
        InitItem(i);
        itemText.text = item.quantity.ToString();
        itemImage.sprite = itemSprite;
    }

    //商店里物品展示
    public void ShowItemForSale(int i, int sellNumber, int isSell, int shopID)
    {
        // sellNumber and price are stored on this component because BuyItem runs later from the
        // button click and reads them.
        InitItem(i);
        this.sellNumber = sellNumber;
        itemText.text = sellNumber.ToString();
        itemImage.sprite = itemSprite;
        if (isSell == 1)
        {
            // The buy button is a sibling named "Button" under this slot's parent, and its text is
            // set to "售罄" when sold out.
            transform.parent.Find("Button").GetComponent<Image>().sprite = GameData.ins.grayButtonSprite;
            transform.parent.Find("Button").GetComponent<Button>().enabled = false;
            transform.parent.Find("Button/Text").GetComponent<Text>().text = "售罄";
        }
        else
        {
            Transform button = transform.parent.Find("Button");
            // Listeners are cleared first so a slot shown again does not trigger BuyItem more than
            // once per click.
            button.GetComponent<Button>().onClick.RemoveAllListeners();
            button.GetComponent<Button>().onClick.AddListener(() => { BuyItem(shopID); });
            // Total cost is unit price times amount; a unit price of 10 with sellNumber 3 shows
            // "30两".
            price = item.price * sellNumber;
            transform.parent.Find("Button/Text").GetComponent<Text>().text = price.ToString() + "两";
            // The button is enabled only if current gold covers the total.
            if (GameData.ins.itemList[(int)GameData.ItemEnum.Gold].quantity >= price)
            {
                button.GetComponent<Image>().sprite = GameData.ins.greenButtonSprite;
                button.GetComponent<Button>().enabled = true;
            }
            else
            {
                button.GetComponent<Image>().sprite = GameData.ins.grayButtonSprite;
                button.GetComponent<Button>().enabled = false;
            }
        }
    }

    //购买物品
    public void BuyItem(int shopID)
    {
        int i = item.id;
        // No gold check happens here; it relies on the button having been enabled only when gold
        // was enough at display time.
        GameData.ins.itemList[i].quantity += sellNumber;
        GameData.ins.fileManager.ChangeItemFile(i);
        GameData.ins.itemList[(int)GameData.ItemEnum.Gold].quantity -= price;
        GameData.ins.fileManager.ChangeItemFile((int)GameData.ItemEnum.Gold);
        GameData.ins.bgController.UpdateGoldNumber();
        GameData.ins.shopController.InitTimeText();
        GameData.ins.shopIsSells[shopID] = 1;
        GameData.ins.fileManager.SaveShopIsSellFile(shopID);

        transform.parent.Find("Button").GetComponent<Image>().sprite = GameData.ins.grayButtonSprite;
        transform.parent.Find("Button").GetComponent<Button>().enabled = false;
        transform.parent.Find("Button/Text").GetComponent<Text>().text = "售罄";

        // Mission 1 counts purchases; the fifth purchase sets its flag to 1 if it was still 0, and
        // the flag is changed in GameData only.
        GameData.ins.missionCount[1]++;
        GameData.ins.fileManager.SaveMissionCountFile(1);
        if (GameData.ins.missionCount[1] >= 5 && GameData.ins.missionFile[1] == 0)
        {
            GameData.ins.missionFile[1] = 1;
        }
    }

    //改变物品数据
    public void ChangeItemValue()
    {
        // Inactive slots are skipped, which covers slots hidden with index -1.
        if (!gameObject.activeInHierarchy)
            return;
        // itemText must hold an integer, as set by ShowItemIsEnough, ChangeItemText or the
        // two-argument ShowItem.
        GameData.ins.itemList[item.id].quantity -= int.Parse(itemText.text);
        if (item.id == (int)GameData.ItemEnum.Gold)
        {
            GameData.ins.bgController.UpdateGoldNumber();
        }
        if (item.id == (int)GameData.ItemEnum.Prince)
        {
            // The prince record is adjusted alongside its item slot so the two counts stay equal.
            GameData.ins.prince.currentNumber -= int.Parse(itemText.text);
            GameData.ins.princeController.UpdatePrincePanel();
        }
        if (item.id > (int)GameData.ItemEnum.Prince && item.id <= (int)GameData.ItemEnum.Crazy)
        {
            // Items after Prince up to Crazy map to barrack controllers by offset from Armour, and
            // that controller refreshes its soldier count.
            GameData.ins.barrackControllers[item.id - (int)GameData.ItemEnum.Armour].UpdateCurrentNumber();
        }
        GameData.ins.fileManager.ChangeItemFile(item.id);
    }

    //改变拖拽物品的数据
    public void ChangeDragItemValue()
    {
        if (!gameObject.activeInHierarchy)
            return;
        // Mirror of ChangeItemValue that adds the shown number instead of subtracting it.
        GameData.ins.itemList[item.id].quantity += int.Parse(itemText.text);
        if (item.id == (int)GameData.ItemEnum.Gold)
        {
            GameData.ins.bgController.UpdateGoldNumber();
        }
        if (item.id == (int)GameData.ItemEnum.Prince)
        {
            GameData.ins.prince.currentNumber += int.Parse(itemText.text);
            GameData.ins.princeController.UpdatePrincePanel();
        }
        if (item.id > (int)GameData.ItemEnum.Prince && item.id <= (int)GameData.ItemEnum.Crazy)
        {
            GameData.ins.barrackControllers[item.id - (int)GameData.ItemEnum.Armour].UpdateCurrentNumber();
        }
        GameData.ins.fileManager.ChangeItemFile(item.id);
    }

    //设置文本为红色
    public void ChangeItemTextRed()
    {
        itemText.color = Color.red;
    }

    //点击展示物品信息
    public void OnClickItem()
    {
        // The info panel is found by name under Canvas and moved to the last sibling so it draws
        // above other UI.
        itemShowPanelTransform = GameObject.Find("Canvas").transform.Find("ItemShow");
        itemShowPanelTransform.gameObject.SetActive(true);
        itemShowPanelTransform.SetAsLastSibling();
        // Uses the sprite stored by the last InitItem call, so one of the Show methods must have
        // run first.
        itemShowPanelTransform.Find("Panel/ItemImage").GetComponent<Image>().sprite = itemSprite;
        itemShowPanelTransform.Find("Panel/ItemImage/Text").GetComponent<Text>().text = item.name;
        if (item.id == (int)GameData.ItemEnum.Prince)
        {
            itemShowPanelTransform.Find("Panel/DragTitleText").GetComponent<Text>().text = "茫茫人海中的众多王子之一";
        }
        else
        {
            itemShowPanelTransform.Find("Panel/DragTitleText").GetComponent<Text>().text = "掉落关卡";
        }
        itemShowPanelTransform.Find("Panel/DragText").GetComponent<Text>().text = item.dragLocation;
        GameObject.Find("ClickMusic").GetComponent<AudioSource>().Play();
    }
}
