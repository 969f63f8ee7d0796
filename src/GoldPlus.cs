/*
 * Drives the silver-to-gold exchange panel and the daily silver reward, both read from
 * GameData.ins. The exchange buttons are enabled and colored by the current silver count, and
 * exchanging n silver adds 100 gold per silver and saves both items. The silver button asks
 * AdvManager for an ad. Reward grants a random amount of silver, then spends one of the day's
 * rewardSilverTime views and saves the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldPlus : MonoBehaviour
{
    public Image plusButtonImage10;
    public Image plusButtonImage100;

    public Text tenTimeText;
    public Image plusSilverImage;

    private void OnEnable()
    {
        UpdateButton();

        // Shows the same text and button state as UpdateText, but without spending a view.
        if (GameData.ins.rewardSilverTime != 0)
        {
            tenTimeText.text = "银币[今日还可看" + GameData.ins.rewardSilverTime.ToString() + "次]";
            plusSilverImage.sprite = GameData.ins.greenButtonSprite;
            plusSilverImage.GetComponent<Button>().enabled = true;
        }
        else
        {
            tenTimeText.text = "银币[请明天再来]";
            plusSilverImage.sprite = GameData.ins.grayButtonSprite;
            plusSilverImage.GetComponent<Button>().enabled = false;
        }

    }

    /// <summary>
    /// Fewer than 10 silver disables both buttons, 10 to 99 enables only the 10 button, and 100 or
    /// more enables both.
    /// </summary>
    public void UpdateButton()
    {
        if (GameData.ins.itemList[(int)GameData.ItemEnum.Silver].quantity < 10)
        {
            plusButtonImage10.sprite = GameData.ins.grayButtonSprite;
            plusButtonImage100.sprite = GameData.ins.grayButtonSprite;
            plusButtonImage10.GetComponent<Button>().enabled = false;
            plusButtonImage100.GetComponent<Button>().enabled = false;
        }
        else if (GameData.ins.itemList[(int)GameData.ItemEnum.Silver].quantity < 100)
        {
            plusButtonImage10.sprite = GameData.ins.greenButtonSprite;
            plusButtonImage100.sprite = GameData.ins.grayButtonSprite;
            plusButtonImage10.GetComponent<Button>().enabled = true;
            plusButtonImage100.GetComponent<Button>().enabled = false;
        }
        else
        {
            plusButtonImage10.sprite = GameData.ins.greenButtonSprite;
            plusButtonImage100.sprite = GameData.ins.greenButtonSprite;
            plusButtonImage10.GetComponent<Button>().enabled = true;
            plusButtonImage100.GetComponent<Button>().enabled = true;
        }


    }

    /// <summary>
    /// n silver becomes n * 100 gold, so n = 10 gives 1000 gold for 10 silver. n itself is not
    /// checked here; only the button state set by UpdateButton limits it.
    /// </summary>
    public void GoldPlusButton(int n)
    {
        GameData.ins.itemList[(int)GameData.ItemEnum.Gold].quantity += n * 100;
        GameData.ins.fileManager.ChangeItemFile((int)GameData.ItemEnum.Gold);


        GameData.ins.itemList[(int)GameData.ItemEnum.Silver].quantity -= n;
        GameData.ins.fileManager.ChangeItemFile((int)GameData.ItemEnum.Silver);


        GameData.ins.bgController.UpdateGoldNumber();
        UpdateButton();
        GameData.ins.shopController.InitTimeText();
    }


    public void SilverPlusButton()
    {
        AdvManager.ins.GoldPlusAdvertising();
    }

    public void Reward()
    {

        SilverPlus();
        UpdateButton();
        UpdateText();
    }


    private void UpdateText()
    {
        // One view is spent before the check, so from 1 remaining the count reaches 0 and the
        // button turns gray and inactive.
        GameData.ins.rewardSilverTime--;
        if (GameData.ins.rewardSilverTime != 0)
        {
            tenTimeText.text = "银币[今日还可看" + GameData.ins.rewardSilverTime.ToString() + "次]";
            plusSilverImage.sprite = GameData.ins.greenButtonSprite;
            plusSilverImage.GetComponent<Button>().enabled = true;
        }
        else
        {
            tenTimeText.text = "银币[请明天再来]";
            plusSilverImage.sprite = GameData.ins.grayButtonSprite;
            plusSilverImage.GetComponent<Button>().enabled = false;
        }
        GameData.ins.fileManager.SaveRewardSilverTime();
    }

    private void SilverPlus()
    {
        // Random.Range with ints excludes the maximum, so __rand is 0 to 99. That gives 50 to 999
        // silver 1% of the time, 15 to 50 at 4%, 10 to 15 at 20% and 5 to 10 at 75%.
        int __rand = Random.Range(0, 100);
        int __silverNum = 0;

        if (__rand == 0)
        {
            __silverNum = Random.Range(50, 1000);
        }
        else if (__rand < 5 && __rand > 0)
        {
            __silverNum = Random.Range(15, 51);
        }
        else if (__rand < 25 && __rand >= 5)
        {
            __silverNum = Random.Range(10, 16);
        }
        else if (__rand >= 25 && __rand < 100)
        {
            __silverNum = Random.Range(5, 11);
        }

        GameData.ins.itemList[(int)GameData.ItemEnum.Silver].quantity += __silverNum;
        GameData.ins.fileManager.ChangeItemFile((int)GameData.ItemEnum.Silver);

        
        GameData.ins.bgController.UpdateGoldNumber();

    }

    public void PlusTestButton()
    {
        // Adds 100 to every item and saves each one.
        for (int i = 0; i < GameData.ins.itemList.Length; i++)
        {
            GameData.ins.itemList[i].quantity += 100;
            GameData.ins.fileManager.ChangeItemFile(i);
        }
    }

}
