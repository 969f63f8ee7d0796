/*
 * Builds the victory rewards each time the panel is enabled, for the level taken from
 * FightController.ins. It plays the WinMusic source, instantiates DropItem prefabs under the Group
 * child and fills them with gold, stone and wood, a possible book set by the first enemy of the
 * level's group of five, and equipment pieces for each kill entry recorded in GameData. Every
 * ItemController is kept in items, which the end of OnEnable and Reward walk over. It also
 * completes daily mission 7 when the right level is cleared. TripleReward asks AdvManager for an
 * ad, and Reward triples the shown quantities and grays the ad button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinPanel : MonoBehaviour
{
    private string itemPath;
    private Transform GroupTF;

    public List<ItemController> items = new List<ItemController>();
    public int level;

    private void Awake()
    {

        // Resources.Load takes this path relative to a Resources folder, so the prefab must live
        // there.
        itemPath = "Prefabs/DropItem";
        GroupTF = transform.Find("Group");
    }

    private void OnEnable()
    {
        // WinMusic is found by name each time, so it must be an active object in the scene.
        GameObject.Find("WinMusic").GetComponent<AudioSource>().Play();

        ItemController __tempItemController;

        // The first drop slot is always the gold entry.
        __tempItemController = ((GameObject)Instantiate(Resources.Load(itemPath), GroupTF)).GetComponent<ItemController>();
        items.Add(__tempItemController);


        int __goldQuantity = 0;
        level = FightController.ins.level;

        // Mission 7 counts levels 4, 9, 14 and so on, in order. Clearing level 9 only counts when
        // missionCount[7] is already 1, and a missionFile[7] of 1 blocks further counting.
        if(((level) % 5) == 4 && GameData.ins.missionCount[7] == level / 5 && GameData.ins.missionFile[7] == 0) //每日任务  第七个关卡
        {
            GameData.ins.missionCount[7]++;
            GameData.ins.missionFile[7] = 1;
            GameData.ins.fileManager.SaveMissionCountFile(7);
            GameData.ins.fileManager.SaveMissionFile(7);
        }


        if (level < 5)
        {
            switch (level)
            {
                case 0:
                    __goldQuantity = 15;
                    break;
                case 1:
                    __goldQuantity = 20;
                    break;
                case 2:
                    __goldQuantity = 35;
                    break;
                case 3:
                    __goldQuantity = 60;
                    break;
                case 4:
                    __goldQuantity = 80;
                    break;
            }
        }
        else
        {
            // Beyond level 4, gold is 80 plus 5 to 8 for each level over 4, since the int Range
            // excludes 9. Level 10 gives 110 to 128.
            __goldQuantity = 80 + Random.Range(5, 9) * (level - 4);
        }

        __tempItemController.ShowItem((int)GameData.ItemEnum.Gold, __goldQuantity);

        //物资掉落判定
        if ((level + 1) % 5 != 0)
        {
            int __rand = Random.Range(0, 3);

            // __rand is 0, 1 or 2 because the int maximum is excluded. A 0 leaves the level
            // without a material drop.
            if (__rand != 0)
            {
                __tempItemController = ((GameObject)Instantiate(Resources.Load(itemPath), GroupTF)).GetComponent<ItemController>();
                items.Add(__tempItemController);

                if (__rand == 1)
                {
                    // Stone is 4 to 6 times (level + 1), so level 2 gives 12 to 18. Wood below is
                    // 3 to 7 times (level + 1).
                    int __quantity = Random.Range(4, 7) * (level + 1);
                    __tempItemController.ShowItem((int)GameData.ItemEnum.Stone, __quantity);

                }
                else if (__rand == 2)
                {
                    int __quantity = Random.Range(3, 8) * (level + 1);
                    __tempItemController.ShowItem((int)GameData.ItemEnum.Wood, __quantity);
                }
                else
                {
                    Debug.Log("资源随机错误");
                }

            }




        }
        else
        {
            ItemController __tempItemController1 = ((GameObject)Instantiate(Resources.Load(itemPath), GroupTF)).GetComponent<ItemController>();
            ItemController __tempItemController2 = ((GameObject)Instantiate(Resources.Load(itemPath), GroupTF)).GetComponent<ItemController>();

            items.Add(__tempItemController1);
            items.Add(__tempItemController2);

            int __quantity1 = Random.Range(4, 7) * (level + 1);
            int __quantity2 = Random.Range(3, 8) * (level + 1);


            __tempItemController1.ShowItem((int)GameData.ItemEnum.Stone, __quantity1);
            __tempItemController2.ShowItem((int)GameData.ItemEnum.Wood, __quantity2);
        }


        // level - level % 5 is the first level of the group, so levels 5 to 9 all read enemy 5. A
        // bookDropID of -1 means no book, and the +1 makes bookDropNumber[1] inclusive.
        if (GameData.ins.enemy[level - level % 5].bookDropID != -1) // 敌人掉落兵书
        {
            ItemController __tempItemController3 = ((GameObject)Instantiate(Resources.Load(itemPath), GroupTF)).GetComponent<ItemController>();
            items.Add(__tempItemController3);

            int __quantity4 = Random.Range(GameData.ins.enemy[level - level % 5].bookDropNumber[0], GameData.ins.enemy[level - level % 5].bookDropNumber[1] + 1);

            __tempItemController3.ShowItem(GameData.ins.enemy[level - level % 5].bookDropID, __quantity4);
        }


        // The level and quantity lists are read at the same index as enemyKillIDs, so they need at
        // least as many entries as the ID list.
        for (int i = 0; i < GameData.ins.enemyKillIDs.Count; i++)
        {
            Debug.Log(GameData.ins.enemyKillIDs[i]);

            int __dropQuantity;

            int __lv = GameData.ins.enemyKillLevels[i];
            int __quantity = GameData.ins.enemyKillQuantitys[i];
            // The default, gold, is kept for an unknown enemy ID or a level above 8.
            int __pieceID = (int)GameData.ItemEnum.Gold;


            // The enemy ID picks an equipment family, and the level picks its tier in the ranges
            // 0-1, 2-3, 4-5 and 6-8.
            switch (GameData.ins.enemyKillIDs[i])
            {
                case 0:
                    if (__lv == 0 || __lv == 1)
                        __pieceID = (int)GameData.ItemEnum.BuJia;
                    else if (__lv == 2 || __lv == 3)
                        __pieceID = (int)GameData.ItemEnum.SuoZiJia;
                    else if (__lv == 4 || __lv == 5)
                        __pieceID = (int)GameData.ItemEnum.GuangMingJia;
                    else if (__lv == 6 || __lv == 7 || __lv == 8)
                        __pieceID = (int)GameData.ItemEnum.YanYeJia;
                    break;
                case 1:
                    if (__lv == 0 || __lv == 1)
                        __pieceID = (int)GameData.ItemEnum.DaKanDao;
                    else if (__lv == 2 || __lv == 3)
                        __pieceID = (int)GameData.ItemEnum.HuanShouDao;
                    else if (__lv == 4 || __lv == 5)
                        __pieceID = (int)GameData.ItemEnum.JinFengDao;
                    else if (__lv == 6 || __lv == 7 || __lv == 8)
                        __pieceID = (int)GameData.ItemEnum.YuLinZiJinDao;
                    break;
                case 2:
                    if (__lv == 0 || __lv == 1)
                        __pieceID = (int)GameData.ItemEnum.HongYingQiang;
                    else if (__lv == 2 || __lv == 3)
                        __pieceID = (int)GameData.ItemEnum.LiangRenQiang;
                    else if (__lv == 4 || __lv == 5)
                        __pieceID = (int)GameData.ItemEnum.HuoJianQiang;
                    else if (__lv == 6 || __lv == 7 || __lv == 8)
                        __pieceID = (int)GameData.ItemEnum.ZhangBaSheMao;
                    break;
                case 3:
                    if (__lv == 0 || __lv == 1)
                        __pieceID = (int)GameData.ItemEnum.ShaLiFei;
                    else if (__lv == 2 || __lv == 3)
                        __pieceID = (int)GameData.ItemEnum.TieZongMa;
                    else if (__lv == 4 || __lv == 5)
                        __pieceID = (int)GameData.ItemEnum.QingLongJu;
                    else if (__lv == 6 || __lv == 7 || __lv == 8)
                        __pieceID = (int)GameData.ItemEnum.WuSunMa;
                    break;
                case 4:
                    if (__lv == 0 || __lv == 1)
                        __pieceID = (int)GameData.ItemEnum.SanBanFu;
                    else if (__lv == 2 || __lv == 3)
                        __pieceID = (int)GameData.ItemEnum.XuanHuaFu;
                    else if (__lv == 4 || __lv == 5)
                        __pieceID = (int)GameData.ItemEnum.FengTouShuangFu;
                    else if (__lv == 6 || __lv == 7 || __lv == 8)
                        __pieceID = (int)GameData.ItemEnum.KaiShanDaFu;
                    break;
                case 5:
                    if (__lv == 0 || __lv == 1)
                        __pieceID = (int)GameData.ItemEnum.ZiTengJia;
                    else if (__lv == 2 || __lv == 3)
                        __pieceID = (int)GameData.ItemEnum.ZhuQueKai;
                    else if (__lv == 4 || __lv == 5)
                        __pieceID = (int)GameData.ItemEnum.GuiBeiLongLinJia;
                    else if (__lv == 6 || __lv == 7 || __lv == 8)
                        __pieceID = (int)GameData.ItemEnum.JinSiRuanJia;
                    break;
                case 6:
                    if (__lv == 0 || __lv == 1)
                        __pieceID = (int)GameData.ItemEnum.LongFengRiYueDao;
                    else if (__lv == 2 || __lv == 3)
                        __pieceID = (int)GameData.ItemEnum.QingLongYanYueDao;
                    else if (__lv == 4 || __lv == 5)
                        __pieceID = (int)GameData.ItemEnum.BingPoHanGuangDao;
                    else if (__lv == 6 || __lv == 7 || __lv == 8)
                        __pieceID = (int)GameData.ItemEnum.TianHuanCangLongBaoDao;
                    break;
                case 7:
                    if (__lv == 0 || __lv == 1)
                        __pieceID = (int)GameData.ItemEnum.ShePanYinQiang;
                    else if (__lv == 2 || __lv == 3)
                        __pieceID = (int)GameData.ItemEnum.PanLongJinQiang;
                    else if (__lv == 4 || __lv == 5)
                        __pieceID = (int)GameData.ItemEnum.LongFengZaoJinQiang;
                    else if (__lv == 6 || __lv == 7 || __lv == 8)
                        __pieceID = (int)GameData.ItemEnum.BaWangFengHuangQiang;
                    break;
                case 8:
                    if (__lv == 0 || __lv == 1)
                        __pieceID = (int)GameData.ItemEnum.WuYunTaXue;
                    else if (__lv == 2 || __lv == 3)
                        __pieceID = (int)GameData.ItemEnum.HanXueBaoMa;
                    else if (__lv == 4 || __lv == 5)
                        __pieceID = (int)GameData.ItemEnum.ShanDianBaiLongJu;
                    else if (__lv == 6 || __lv == 7 || __lv == 8)
                        __pieceID = (int)GameData.ItemEnum.ZhaoYeYuShiZi;
                    break;
                case 9:
                    if (__lv == 0 || __lv == 1)
                        __pieceID = (int)GameData.ItemEnum.PiDiZhiFu;
                    else if (__lv == 2 || __lv == 3)
                        __pieceID = (int)GameData.ItemEnum.PoTianShenFu;
                    else if (__lv == 4 || __lv == 5)
                        __pieceID = (int)GameData.ItemEnum.YuanShenJinGuFu;
                    else if (__lv == 6 || __lv == 7 || __lv == 8)
                        __pieceID = (int)GameData.ItemEnum.HuFuMieMoFu;
                    break;
                default:
                    Debug.Log("装备掉落判断失败");
                    break;
            }

            // The share of kills dropped is 0.2 minus a hundredth for every two levels, with odd
            // levels taking the next step early. Levels 0 to 8 give 0.20, 0.19, 0.19, 0.18, 0.18,
            // 0.17, 0.17, 0.16 and 0.16. The cast truncates, so 100 kills at level 0 give 20 and
            // fewer than 5 give 0.
            if (__lv % 2 != 0)
            {
                __dropQuantity = (int)(__quantity * (0.2f - (__lv / 2 + 1) / 100f));
                
            }
            else
            {
                __dropQuantity = (int)(__quantity * (0.2f - __lv / 2 / 100f));
                
            }
            Debug.Log(__pieceID);

            // A piece already in the list has its shown quantity raised by parsing itemText back
            // to a number. Only a piece not yet listed gets a new slot.
            bool __flag = false;
            for(int j = 0; j < items.Count; j++)
            {
                if(items[j].item.id == __pieceID)
                {
                    
                    // There is no break, so every slot with that ID is raised.
                    items[j].ChangeItemText(int.Parse(items[j].itemText.text) + __dropQuantity);
                    __flag = true;
                }
            }
            


            if (!__flag)
            {
                ItemController __tempController = ((GameObject)Instantiate(Resources.Load(itemPath), GroupTF)).GetComponent<ItemController>();
                items.Add(__tempController);
                __tempController.ShowItem(__pieceID, __dropQuantity);
            }
        }


        // ChangeDragItemValue runs on each slot only after every quantity, merged kills included,
        // is final.
        foreach (ItemController item in items)
        {
            item.ChangeDragItemValue();
        }




    }


    public void TripleReward()
    {
        // Starts a reward ad through AdvManager; nothing is granted here.
        AdvManager.ins.RewardAdvertising();
    }

    /// <summary>
    /// The shown quantity is read back from itemText and multiplied by 3. Afterwards the ad button
    /// is disabled and shown with the gray sprite.
    /// </summary>
    public void Reward()
    {
        foreach (ItemController item in items)
        {
            item.ChangeDragItemValue();
            item.ChangeDragItemValue();
            int __quantity = int.Parse(item.itemText.text);
            item.ChangeItemText(__quantity * 3);
        }

        transform.Find("AdvButton").GetComponent<Button>().enabled = false;
        transform.Find("AdvButton").GetComponent<Image>().sprite = GameData.ins.grayButtonSprite;
    }

}
