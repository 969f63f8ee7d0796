/*
 * Drives one unit icon in the fight screen's army bar. It shows the barracks' current count and
 * greys itself when that count is below the amount chosen for dispatch. On press it spawns a
 * dragged ArmyImage card. A coroutine started in Awake re-reads the count every half second, so
 * changes made elsewhere appear without an explicit call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ArmyIconController : MonoBehaviour, IPointerDownHandler
{
    public int id;
    public int armyNumber;//Group5需要变化的数量
    Text text;
    Image buttonImage;
    Image iconImage;
    bool isEnough;
    void Awake()
    {
        armyNumber = GameData.ins.barrackList[id].currentNumber;
        text = transform.Find("QuantityImage/QuantityText").GetComponent<Text>();
        buttonImage = transform.Find("QuantityImage").GetComponent<Image>();
        iconImage = GetComponent<Image>();
        text.text = armyNumber.ToString();
        StartCoroutine("UpdateText");
    }

    IEnumerator UpdateText()
    {
        while (true)
        {
            ChangeText();
            yield return new WaitForSeconds(.5f);
        }
        
    }
    void Start()
    {
    }

    public void ChangeText()
    {
        armyNumber = GameData.ins.barrackList[id].currentNumber;
        text.text = armyNumber.ToString();
        ChangeTextColor(FightController.ins.isShowingNumber);
    }

    public void ChangeTextColor(int n)
    {
        // The icon is grey when the dispatch amount exceeds the stock; with 10 chosen and 7
        // available it greys, and OnPointerDown ignores presses.
        if (n > armyNumber)
        {
            isEnough = false;
            buttonImage.sprite = GameData.ins.grayButtonSprite;
            iconImage.material = GameData.ins.grayMaterial;
        }
        else
        {
            isEnough = true;
            buttonImage.sprite = GameData.ins.greenButtonSprite;
            iconImage.material = null;
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isEnough)
        {
            return;
        }
        FightController.ins.isSelectArmyID = id;
        //数量变少，自行变化
        armyNumber = GameData.ins.barrackList[id].currentNumber;
        // Shows the count as if the dispatch had already happened; the next ChangeText, from the
        // poll or after the drop, restores the real stock.
        text.text = (armyNumber - FightController.ins.isShowingNumber).ToString();
        Instantiate(Resources.Load("Prefabs/ArmyImage"), FightController.ins.transform);
    }
}
