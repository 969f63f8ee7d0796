/*
 * Drives the upgrade dialog for the barracks in GameData.ins.isUpgradingBarrack, which has two
 * independent halves. One half is capacity, indexed by maxNumber and capped at index 8; the other
 * is attack and HP, indexed by maxAttack and capped at index 9. Each half shows the current value
 * with the gain to the next level in red and packs its non-zero costs into three ItemController
 * rows from the top. It enables its upgrade button only when every row reports true. An upgrade
 * raises the level on the shared Barrack object, saves, calls ChangeItemValue on its rows, redraws
 * both halves and notifies that barracks' controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanelController : MonoBehaviour
{
    Barrack barrack;
    public Text textUpgradeCapacityTitle;
    public Text textUpgradeCapacityText;
    public Text textUpgradeCapacity;
    public ItemController item1;
    public ItemController item2;
    public ItemController item3;
    public Image imageUpgradeCapacityButton;
    public Text textUpgradeCapacityButton;

    public Image imageUpgradeAttackIcon;
    public Text textUpgradeAttackTitle;
    public Text textUpgradeAttack;
    public Text textUpgradeHp;
    public ItemController item4;
    public ItemController item5;
    public ItemController item6;
    public Image imageUpgradeAttackButton;
    public Text textUpgradeAttackButton;

    private void OnEnable()
    {
        barrack = GameData.ins.isUpgradingBarrack;
        InitPanel();
        UpdateCapacityPanel();
        UpdateAttackPanel();
    }
    private void InitPanel()
    {
        // The capacity description comes straight from the barrack's text field, and the attack
        // icon is chosen by iconNumber.
        textUpgradeCapacityText.text = barrack.text;
        imageUpgradeAttackIcon.sprite = GameData.ins.iconSprites[barrack.iconNumber];
        
    }

    public void UpdateCapacityPanel()
    {
        // maxNumber is zero-based, so index 0 is shown as level 1.
        textUpgradeCapacityTitle.text= barrack.chineseName + "：" + (barrack.maxNumber + 1) + "级";
        textUpgradeCapacity.text = barrack.capacityData[barrack.maxNumber].ToString();

        // Index 8 is the last capacity level and has no next entry to compare against, so the
        // button is disabled and the cost rows are hidden.
        if (barrack.maxNumber == 8)
        {
            imageUpgradeCapacityButton.sprite = GameData.ins.grayButtonSprite;
            imageUpgradeCapacityButton.GetComponent<Button>().enabled = false;
            textUpgradeCapacityButton.text = "已满级";

            item1.HideItem();
            item2.HideItem();
            item3.HideItem();
        }
        else
        {
            // Appends the step to the next level in red rich text; capacities 100 then 150 display
            // as 100 followed by a red +50.
            textUpgradeCapacity.text += "<color=#FF0000>+"+ (barrack.capacityData[barrack.maxNumber+1] - barrack.capacityData[barrack.maxNumber])+"</color>";

            //消耗条目顺序为：金萝卜 石头 木头
            bool flag1 = false, flag2 = false, flag3 = false; //记录三种资源是否满足的bool型变量

            //item1
            if (barrack.goldCapacityUpNeed[barrack.maxNumber] == 0)
            {
                //item1-木头
                if (barrack.stoneCapacityUpNeed[barrack.maxNumber] == 0)
                {
                    // Gold and stone are both zero here, so wood goes into the first row; this
                    // branch is taken even if wood is also zero.
                    flag1 = item1.ShowItemIsEnough((int)GameData.ItemEnum.Wood, barrack.woodCapacityUpNeed[barrack.maxNumber]);
                    // Unused rows are passed item id -1 with amount 0, and their result still
                    // counts in the flag check below.
                    flag2 = item2.ShowItemIsEnough(-1, 0);
                    flag3 = item3.ShowItemIsEnough(-1, 0);
                }
                //item1-石头
                else if (barrack.woodCapacityUpNeed[barrack.maxNumber] == 0)
                {
                    // With gold zero, stone non-zero and wood zero, stone sits alone in row 1.
                    flag1 = item1.ShowItemIsEnough((int)GameData.ItemEnum.Stone, barrack.stoneCapacityUpNeed[barrack.maxNumber]);
                    flag2 = item2.ShowItemIsEnough(-1, 0);
                    flag3 = item3.ShowItemIsEnough(-1, 0);
                }
                //item1-石头  item2-木头
                else
                {
                    // With gold zero and both stone and wood non-zero, stone goes to row 1 and
                    // wood to row 2; costs of 0, 30 and 20 give rows of stone 30, wood 20 and
                    // empty.
                    flag1 = item1.ShowItemIsEnough((int)GameData.ItemEnum.Stone, barrack.stoneCapacityUpNeed[barrack.maxNumber]);
                    flag2 = item2.ShowItemIsEnough((int)GameData.ItemEnum.Wood, barrack.woodCapacityUpNeed[barrack.maxNumber]);
                    flag3 = item3.ShowItemIsEnough(-1, 0);
                }
            }

            else
            {
                //item1-金币
                flag1 = item1.ShowItemIsEnough((int)GameData.ItemEnum.Gold, barrack.goldCapacityUpNeed[barrack.maxNumber]);

                //item2-石头或者木头
                if (barrack.stoneCapacityUpNeed[barrack.maxNumber] == 0)
                {
                    //item2-木头
                    if (barrack.woodCapacityUpNeed[barrack.maxNumber] == 0)
                    {
                        // With gold only, rows 2 and 3 are both passed -1.
                        flag2 = item2.ShowItemIsEnough(-1, 0);
                    }
                    else
                    {
                        flag2 = item2.ShowItemIsEnough((int)GameData.ItemEnum.Wood, barrack.woodCapacityUpNeed[barrack.maxNumber]);
                    }

                    flag3 = item3.ShowItemIsEnough(-1, 0);
                }
                //item2-石头  item3-木头
                else
                {
                    // A non-zero stone cost goes to row 2 after gold, with wood in row 3 only when
                    // it is non-zero.
                    flag2 = item2.ShowItemIsEnough((int)GameData.ItemEnum.Stone, barrack.stoneCapacityUpNeed[barrack.maxNumber]);
                    if (barrack.woodCapacityUpNeed[barrack.maxNumber] == 0)
                    {
                        flag3 = item3.ShowItemIsEnough(-1, 0);
                    }
                    else
                    {
                        flag3 = item3.ShowItemIsEnough((int)GameData.ItemEnum.Wood, barrack.woodCapacityUpNeed[barrack.maxNumber]);
                    }
                }
            }

            // Any row reporting false greys and disables the button; all three must pass for it to
            // read 升级.
            if (!flag1|| !flag2 || !flag3) //资源不足
            {
                imageUpgradeCapacityButton.sprite = GameData.ins.grayButtonSprite;
                textUpgradeCapacityButton.text = "资源不足";
                imageUpgradeCapacityButton.GetComponent<Button>().enabled = false;
            }
            else //资源足
            {
                imageUpgradeCapacityButton.sprite = GameData.ins.greenButtonSprite;
                textUpgradeCapacityButton.text = "升级";
                imageUpgradeCapacityButton.GetComponent<Button>().enabled = true;
            }
        }
    }

    public void UpgradeCapacityButton()
    {
        // The level is raised on the shared Barrack before it is stored back in GameData and the
        // save runs.
        barrack.maxNumber++;
        //save barrack 
        GameData.ins.isUpgradingBarrack = barrack;
        GameData.ins.fileManager.UpgradeCapacityFile();
        // ChangeItemValue runs before the panels redraw, so the rows still hold the costs that
        // were displayed for the level just bought.
        item1.ChangeItemValue();
        item2.ChangeItemValue();
        item3.ChangeItemValue();
        UpdateCapacityPanel();
        // Both halves are redrawn because stocks spent here can change whether the other upgrade
        // is affordable.
        UpdateAttackPanel();
        GameData.ins.barrackControllers[barrack.id].UpdateUpgrade();
    }


    public void UpdateAttackPanel()
    {
        // The level is shown one higher than maxAttack, with only the first two characters of the
        // name in the title.
        textUpgradeAttackTitle.text = barrack.chineseName.Substring(0, 2) + "：" + (barrack.maxAttack + 1) + "级\n攻击：\n血量：";
        textUpgradeAttack.text = barrack.attackData[barrack.maxAttack].ToString();
        textUpgradeHp.text = barrack.hpData[barrack.maxAttack].ToString();
        //满级情况
        if (barrack.maxAttack == 9)
        {
            // Index 9 is the last attack level, so attackData and hpData are read up to index 9,
            // and no cost rows are shown at that level.
            imageUpgradeAttackButton.sprite = GameData.ins.grayButtonSprite;
            imageUpgradeAttackButton.GetComponent<Button>().enabled = false;
            textUpgradeAttackButton.text = "已满级";
            item4.HideItem();
            item5.HideItem();
            item6.HideItem();
        }
        else
        {
            // Attack and HP gains are the differences to the next entry, appended in red.
            textUpgradeAttack.text += "<color=#FF0000>+" + (barrack.attackData[barrack.maxAttack+1] - barrack.attackData[barrack.maxAttack])+ "</color>";
            textUpgradeHp.text += "<color=#FF0000>+" + (barrack.hpData[barrack.maxAttack + 1] - barrack.hpData[barrack.maxAttack]) + "</color>";

            //消耗条目顺序为：金萝卜 材料1 材料2
            bool flag1 = false, flag2 = false, flag3 = false; //记录三种资源是否满足的bool型变量

            //item1
            if (barrack.goldAttackUpNeed[barrack.maxAttack] == 0)
            {
                //item1-expend1
                if (barrack.expend2[barrack.maxAttack] == -1)
                {
                    // With no gold and no second material (-1), material 1 sits alone in row 4.
                    flag1 = item4.ShowItemIsEnough(barrack.expend1[barrack.maxAttack], barrack.expend1Number[barrack.maxAttack]);
                    flag2 = item5.ShowItemIsEnough(-1, 0);
                    flag3 = item6.ShowItemIsEnough(-1, 0);
                }
                //item1-expend1  item2-expend2
                else
                {
                    // With no gold cost, both materials shift up into rows 4 and 5, and row 6 is
                    // unused.
                    flag1 = item4.ShowItemIsEnough(barrack.expend1[barrack.maxAttack], barrack.expend1Number[barrack.maxAttack]);
                    flag2 = item5.ShowItemIsEnough(barrack.expend2[barrack.maxAttack], barrack.expend2Number[barrack.maxAttack]);
                    flag3 = item6.ShowItemIsEnough(-1, 0);
                }
            }
            else
            {
                //item1-金币
                flag1 = item4.ShowItemIsEnough((int)GameData.ItemEnum.Gold, barrack.goldAttackUpNeed[barrack.maxAttack]);

                //item2-expend1
                flag2 = item5.ShowItemIsEnough(barrack.expend1[barrack.maxAttack], barrack.expend1Number[barrack.maxAttack]);
                //item3-expend2
                flag3 = item6.ShowItemIsEnough(barrack.expend2[barrack.maxAttack], barrack.expend2Number[barrack.maxAttack]);
            }


            if (!flag1 || !flag2 || !flag3) //资源不足
            {
                imageUpgradeAttackButton.sprite = GameData.ins.grayButtonSprite;
                textUpgradeAttackButton.text = "资源不足";
                imageUpgradeAttackButton.GetComponent<Button>().enabled = false;
            }
            else //资源足
            {
                imageUpgradeAttackButton.sprite = GameData.ins.greenButtonSprite;
                textUpgradeAttackButton.text = "升级";
                imageUpgradeAttackButton.GetComponent<Button>().enabled = true;
            }
        }
    }

    public void UpgradeAttackButton()
    {
        // Follows the same order as the capacity upgrade: level first, then save, then cost rows,
        // then redraw.
        barrack.maxAttack++;
        //save barrack 
        GameData.ins.isUpgradingBarrack = barrack;
        GameData.ins.fileManager.UpgradeAttackFile();
        item4.ChangeItemValue();
        item5.ChangeItemValue();
        item6.ChangeItemValue();
        UpdateAttackPanel();
        UpdateCapacityPanel();
        // The barracks' controller is notified last, once the Barrack object already holds the new
        // level.
        GameData.ins.barrackControllers[barrack.id].UpdateUpgrade();
    }

}
