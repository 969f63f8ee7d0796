/*
 * Drives the training dialog for the barracks in GameData.ins.isTrainingBarrack, where the player
 * picks 10, 100, 500 or Max. UpdateTrainPanel works out the amount, fills three cost rows, and
 * sets the train button to one of four states: full, lacking resources, lacking space, or ready.
 * Max, stored as 0, takes the smallest of the source troop count, the two extra item stocks and
 * the free space. When the source is princes, a coroutine redraws the panel whenever the prince
 * count changes. Training adds the amount to GameData's queue for this barracks, saves it, calls
 * ChangeItemValue on the cost rows and fades in a confirmation message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainPanelController : MonoBehaviour
{
    Barrack barrack;
    public Text textTrainTitle;
    public Text textTrainText;
    public ItemController item1;
    public ItemController item2;
    public ItemController item3;
    public Image imageButton10;
    public Image imageButton100;
    public Image imageButton500;
    public Image imageButtonMax;
    public Sprite isShowing;
    public Sprite notShowing;
    /// <summary>
    /// Holds the selected amount: 10, 100 or 500, or 0 for Max; it is reset to 100 each time the
    /// panel opens.
    /// </summary>
    public int isButtonTrainShowing=100;
    public Image imageTrainButton;
    public Text textTrainButton;
    public int trainNumber;
    /// <summary>
    /// Holds the source count last used for Max; UpdateTrainMax compares the live prince count
    /// against it to detect changes.
    /// </summary>
    int princeNumber;
    /// <summary>
    /// Guards UpdateTrainMax so only one copy runs; it is cleared wherever that coroutine is
    /// stopped.
    /// </summary>
    bool isStart;
    public GameObject hintTextGO;

    private void OnEnable()
    {
        barrack = GameData.ins.isTrainingBarrack;
        isButtonTrainShowing = 100;
        InitTrainPanel();
        UpdateTrainPanel();
        hintTextGO.SetActive(false);
    }

    private void InitTrainPanel()
    {
        // Uses only the first two characters of the Chinese name, here and in the body text and
        // hint message.
        textTrainTitle.text = barrack.chineseName.Substring(0, 2) + "训练营";
        
        textTrainText.text = "要训练王子们成为" + barrack.chineseName.Substring(0, 2) + "吗？\n单个训练时间为" +barrack.trainConversion+ "秒。\n请选择训练数量：";
    }

    public void UpdateTrainPanel()
    {
        //按钮选择高亮
        switch (isButtonTrainShowing)
        {
            case 10:
                imageButton10.sprite = isShowing;
                imageButton100.sprite = notShowing;
                imageButton500.sprite = notShowing;
                imageButtonMax.sprite = notShowing;
                break;
            case 100:
                imageButton10.sprite = notShowing;
                imageButton100.sprite = isShowing;
                imageButton500.sprite = notShowing;
                imageButtonMax.sprite = notShowing;
                break;
            case 500:
                imageButton10.sprite = notShowing;
                imageButton100.sprite = notShowing;
                imageButton500.sprite = isShowing;
                imageButtonMax.sprite = notShowing;
                break;
            case 0:
                imageButton10.sprite = notShowing;
                imageButton100.sprite = notShowing;
                imageButton500.sprite = notShowing;
                imageButtonMax.sprite = isShowing;
                break;
        }
        // The barracks counts as full when queued plus current reach or pass capacity.
        if(barrack.currentNumber+GameData.ins.trainingQuantity[barrack.id]>=barrack.capacityData[barrack.maxNumber])
        {
            imageTrainButton.sprite = GameData.ins.grayButtonSprite;
            imageTrainButton.GetComponent<Button>().enabled = false;
            textTrainButton.text = "人数已满";
            item1.ShowItem(barrack.trainExpend);
            item2.ShowItem(barrack.trainExpend1);
            item3.ShowItem(barrack.trainExpend2);
            return;
        }
        
        //最大几个
        trainNumber = isButtonTrainShowing;
        
        if (isButtonTrainShowing == 0)
        {
            //求资源min
            if (barrack.trainExpend == (int)GameData.ItemEnum.Prince)
            {
                // Prince counts are read from GameData.prince and cast to int. The poll starts
                // only on the first Max redraw and keeps running until a fixed amount is chosen or
                // StopTrainMax is called.
                princeNumber = (int)GameData.ins.prince.currentNumber;
                if(!isStart)
                {
                    StartCoroutine("UpdateTrainMax");
                    isStart=true;
                }
            }
            else
            {
                // Any other source is another barracks' troops, whose list index is the item id
                // minus the Armour enum value.
                princeNumber = GameData.ins.barrackList[barrack.trainExpend - (int)GameData.ItemEnum.Armour].currentNumber;
            }
            trainNumber = princeNumber;
            // An id of -1 means the row has no cost, so that stock does not limit the amount; for
            // example, 120 sources, item2 at 80, item3 unused and 50 free slots give 50.
            if (barrack.trainExpend1 != -1 && item2.item.quantity < trainNumber)
            {
                trainNumber = item2.item.quantity;
            }
            if (barrack.trainExpend2 != -1 && item3.item.quantity < trainNumber)
            {
                trainNumber = item3.item.quantity;
            }
            //比较空间空间现有量-正在训练量
            if(barrack.capacityData[barrack.maxNumber] - barrack.currentNumber - GameData.ins.trainingQuantity[barrack.id] < trainNumber)
            {
                // Clamps the amount to free space; since the full case returned earlier, free
                // space here is at least 1, so reaching zero means one of the stocks ran out.
                trainNumber = barrack.capacityData[barrack.maxNumber] - barrack.currentNumber - GameData.ins.trainingQuantity[barrack.id];
            }

            //资源不足情况
            if (trainNumber == 0)
            {
                imageTrainButton.sprite = GameData.ins.grayButtonSprite;
                imageTrainButton.GetComponent<Button>().enabled = false;
                textTrainButton.text = "资源不足";
                item1.ShowItemIsEnough(barrack.trainExpend, item1.item.quantity);
                // item1 turns red only when its stock is zero, while rows 2 and 3, when used, are
                // marked red without a check.
                if (item1.item.quantity == 0)
                {
                    item1.ChangeItemTextRed();
                }
                if (barrack.trainExpend1 != -1)
                {
                    item2.ShowItemIsEnough(barrack.trainExpend1, item2.item.quantity);
                    item2.ChangeItemTextRed();
                }
                if (barrack.trainExpend2 != -1)
                {
                    item3.ShowItemIsEnough(barrack.trainExpend2, item3.item.quantity);
                    item3.ChangeItemTextRed();
                }
                return;
            }
        }
		else
		{
			// A fixed amount stops the prince poll so it no longer redraws in the background.
			StopCoroutine("UpdateTrainMax");
			isStart = false;
		}
        bool flag1, flag2, flag3;
        //显示资源信息
        flag1 = item1.ShowItemIsEnough(barrack.trainExpend, trainNumber);
        // Each row is given trainNumber and returns whether its stock covers it; any false result
        // greys the button below.
        flag2 = item2.ShowItemIsEnough(barrack.trainExpend1, trainNumber);
        flag3 = item3.ShowItemIsEnough(barrack.trainExpend2, trainNumber);

        //如果资源或者空间不足
        if (!flag1 || !flag2 || !flag3)
        {
            imageTrainButton.sprite = GameData.ins.grayButtonSprite;
            textTrainButton.text = "资源不足";
            imageTrainButton.GetComponent<Button>().enabled = false;
        }
        else if(barrack.capacityData[barrack.maxNumber] - barrack.currentNumber - GameData.ins.trainingQuantity[barrack.id] < trainNumber)
        {
            // Only fixed amounts reach this, since Max is already clamped to free space; 500
            // chosen with 200 free slots shows 空间不足 even when stocks suffice.
            imageTrainButton.sprite = GameData.ins.grayButtonSprite;
            textTrainButton.text = "空间不足";
            imageTrainButton.GetComponent<Button>().enabled = false;
        }
        else
        {
            imageTrainButton.sprite = GameData.ins.greenButtonSprite;
            textTrainButton.text = "训练";
            imageTrainButton.GetComponent<Button>().enabled = true;
        }
    }

    public void TrainButton()
    {
        // The amount is read back from the number shown in the first cost row's text rather than
        // from trainNumber.
        trainFinalNumber = int.Parse(item1.itemText.text);
        //训练队列显示
        GameData.ins.trainingQuantity[barrack.id] += trainFinalNumber;
        // The queue is written before the cost rows change, so the UpdateTrainPanel call below
        // sees the larger queue and may show the barracks as full.
        GameData.ins.fileManager.SaveTrainingFile(barrack.id);

        //save item1 2 3
        item1.ChangeItemValue();
        item2.ChangeItemValue();
        item3.ChangeItemValue();

        UpdateTrainPanel();
        // Stopping first makes a repeated press restart the fade from the beginning instead of
        // running two fades at once.
        StopCoroutine("HintTextShow");
        StartCoroutine("HintTextShow");

    }
    int trainFinalNumber;
    /// <summary>
    /// Fades from alpha 0.3 upward by 0.02 per frame to 1, about 35 frames, holds for 0.5 seconds,
    /// then fades back down and hides at 0.3.
    /// </summary>
    IEnumerator HintTextShow()
    {
        hintTextGO.SetActive(true);
        hintTextGO.GetComponent<Text>().color = new Color(1, 1, 1, .3f);
        hintTextGO.GetComponent<Text>().text = "成功训练了" + trainFinalNumber + "个" + barrack.chineseName.Substring(0, 2);
        bool isShow = false;
        while (true)
        {
            if (!isShow)
            {
                Color c = hintTextGO.GetComponent<Text>().color;
                c.a += 0.02f;
                hintTextGO.GetComponent<Text>().color = c;
                if (c.a >= 1)
                {
                    isShow = true;
                    yield return new WaitForSeconds(0.5f);
                }
            }
            else
            {
                Color c = hintTextGO.GetComponent<Text>().color;
                c.a -= 0.02f;
                hintTextGO.GetComponent<Text>().color = c;
            }
            if (hintTextGO.GetComponent<Text>().color.a <= 0.3f && isShow)
            {
                hintTextGO.SetActive(false);
                yield break;
            }
            yield return null;
        }
    }

    IEnumerator UpdateTrainMax()
    {
        while (true)
        {
            // Polls every frame while Max is shown with princes as the source, and redraws only
            // when the whole-number prince count changes.
            if ((int)GameData.ins.prince.currentNumber != princeNumber)
            {
                UpdateTrainPanel();
            }
            yield return null;
        }
    }

    /// <summary>
    /// Stops the prince poll and clears its guard, so the next Max selection starts it again.
    /// </summary>
    public void StopTrainMax()
    {
        StopCoroutine("UpdateTrainMax");
        isStart = false;
    }


    public void Button10()
    {
        isButtonTrainShowing = 10;
        UpdateTrainPanel();
    }
    public void Button100()
    {
        isButtonTrainShowing = 100;
        UpdateTrainPanel();
    }
    public void Button500()
    {
        isButtonTrainShowing = 500;
        UpdateTrainPanel();
    }
    public void ButtonMax()
    {
        // 0 stands for Max in isButtonTrainShowing.
        isButtonTrainShowing = 0;
        UpdateTrainPanel();
    }

}
