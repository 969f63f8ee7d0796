/*
 * Drives one enemy unit on a three-lane grid whose cell names encode lane and column. InitEnemy
 * takes a group from FightController.ins.enemyGroups and fills in the icon, count and level text.
 * FightController then calls Move on each tick, which reparents the unit one column lower and
 * either slides it there or starts a fight. A fight runs Fighting, then FightResult to trade
 * losses with the ArmyFightController it meets, then Fight to hide both units for a second and
 * remove the loser. Reaching column 1 adds to the enemy score, and any destruction unregisters the
 * unit and triggers FightController's game-over test.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 敌方战斗组件
/// </summary>
public class EnemyFightController : MonoBehaviour
{
    public Image image;
    public Text text;
    /// <summary>
    /// Lane number 1-3, read in InitEnemy from the first character of the parent cell's name;
    /// FightController.BeefUpEnemy groups enemies by it.
    /// </summary>
    public int line;//行数
    public int enemyID;
    /// <summary>
    /// Troop count, lowered by FightResult and shown in text.
    /// </summary>
    public int enemyQuantity;
    /// <summary>
    /// Zero-based index into the barrack attackData and hpData arrays; the label shows it plus one.
    /// </summary>
    public int enemyLevel;
    public Text levelText;
    /// <summary>
    /// The army unit being fought, set in Move or WillFighting before Fighting and FightResult read
    /// it.
    /// </summary>
    private GameObject armyGO;
    /// <summary>
    /// Counts the repeated exchanges inside one FightResult call chain; capped at 20.
    /// </summary>
    private int safeCount = 0;
    /// <summary>
    /// Stays fixed across FightResult's repeated exchanges, so the kill records cover the losses of
    /// the whole fight.
    /// </summary>
    private int startQuantity;//交战前的数量

    /// <summary>
    /// 通过参数初始化
    /// </summary>
    /// <param name="n">n从0开始，兵的种类数</param>
    public void InitEnemy(int n)
    {
        // The group is read and then removed, so each group on the list spawns at most one unit; n
        // must be a valid index into the current list.
        EnemyGroup enemyGroup = FightController.ins.enemyGroups[n];
        FightController.ins.enemyGroups.Remove(FightController.ins.enemyGroups[n]);//删除
        enemyID = enemyGroup.id;
        enemyQuantity = enemyGroup.number;
        enemyLevel = enemyGroup.level;
        image.sprite = FightController.ins.ArmySprites[enemyID];
        text.text = enemyQuantity.ToString();
        // Example: enemyLevel 2 is shown as 3.
        levelText.text = (enemyLevel + 1).ToString() + "\n<size=14>级</size>";
        // Starts at 0.8 scale; MoveItem grows it while the unit leaves column 7 and sets it to 1
        // on arrival.
        transform.localScale = Vector3.one * 0.8f;
        line = int.Parse(transform.parent.name.Substring(0, 1));
    }
    /// <summary>
    /// 随机初始化
    /// </summary>
    public void InitEnemyRandom()
    {
        // Unity's integer Random.Range excludes the upper bound, so n falls in 0..Count-1.
        int n = Random.Range(0, FightController.ins.enemyGroups.Count);
        InitEnemy(n);
    }

    //刷新数量文本
    private void UpdateQuantityText()
    {
        text.text = enemyQuantity.ToString();
    }

    private void OnDestroy()
    {
        // Unregistering first lets GameOverTest see an empty enemy list when this was the last
        // unit.
        FightController.ins.enemyFightControllers.Remove(this);
        FightController.ins.GameOverTest();
    }

    public void Move()
    {
        // The third character of the cell name is the column; an enemy walks from column 7 down
        // toward 1.
        string parentName = transform.parent.name;
        int li = int.Parse(parentName.Substring(2, 1));
        // A unit already in column 1 leaves the field instead of moving.
        if (li == 1)//到达终点
        {
            //计分
            int score = int.Parse(FightController.ins.enemyScoreText.text);
            // The score, parsed back from its text, grows by attack times hp for this level times
            // count; for example, attack 2, hp 10 and 50 troops add 1000. The int cast drops any
            // fraction.
            score += (int)(GameData.ins.barrackList[enemyID].attackData[enemyLevel] *
                GameData.ins.barrackList[enemyID].hpData[enemyLevel]
                 * enemyQuantity);//计分方法
            FightController.ins.enemyScoreText.text = score.ToString();
            // Destruction runs OnDestroy, which may end the game.
            Destroy(gameObject);
        }
        else//移动
        {
            // Cells must be named lane, separator and cell digit, such as "1-6", since the next
            // cell is found by rebuilding that name.
            transform.SetParent(GameObject.Find(parentName.Substring(0, 2) + (li - 1)).transform);
            // Looks one column past the new cell; an army there gets a delayed fight through
            // WillFighting, which checks again after 1.5 seconds.
            if (GameObject.Find(parentName.Substring(0, 2) + (li - 2)).transform.Find("ArmyImage(Clone)"))
            {
                StartCoroutine("WillFighting");
            }
            // An army in the cell just entered that is inactive does not block, and the unit
            // slides in; an active one is fought at once, and the unit snaps to the cell centre
            // without sliding.
            if (transform.parent.Find("ArmyImage(Clone)"))
            {
                armyGO = transform.parent.Find("ArmyImage(Clone)").gameObject;
                if (!armyGO.activeInHierarchy)
                {
                    StartCoroutine(MoveItem(li));
                }
                else
                {
                    Fighting(false);
                    transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                StartCoroutine(MoveItem(li));
            }
        }
    }

    /// <summary>
    /// Waits 1.5 seconds of scaled time, so a pause delays it, then rereads the current cell
    /// because the unit may have moved meanwhile; it fights only if an army still sits one column
    /// lower.
    /// </summary>
    private IEnumerator WillFighting()
    {
        yield return new WaitForSeconds(1.5f);
        string parentName = transform.parent.name;
        int li = int.Parse(parentName.Substring(2, 1));
        if (GameObject.Find(parentName.Substring(0, 2) + (li - 1)).transform.Find("ArmyImage(Clone)"))
        {
            armyGO = GameObject.Find(parentName.Substring(0, 2) + (li - 1)).transform.Find("ArmyImage(Clone)").gameObject;
            Fighting(true);
        }
        else
        {
            yield break;
        }
    }

    public void Fighting(bool needMove)
    {
        // The fight effect is placed in this unit's cell, and FightImageController removes it
        // after one second.
        GameObject GO = (GameObject)Instantiate(Resources.Load("Prefabs/FightImage"), transform.parent);
        if (needMove)
        {
            // With needMove the army is in the next cell, so the effect shifts 32 units left
            // toward it.
            GO.transform.localPosition = new Vector3(-32, 0, 0);
        }
        //对战结果，1进攻方胜利，0为平局，-1防守方胜利
        startQuantity = enemyQuantity;
        // startQuantity must be saved before FightResult lowers enemyQuantity; FightResult settles
        // the whole fight at once, and Fight only shows the outcome.
        StartCoroutine(Fight(FightResult()));
    }

    /// <summary>
    /// 战斗结果，-1为防守方胜利，0为平局，1为进攻方胜利
    /// </summary>
    /// <returns></returns>
    private int FightResult()
    {
        // Needs armyGO set and carrying an ArmyFightController.
        ArmyFightController armyFightController = armyGO.GetComponent<ArmyFightController>();

        // The count before this exchange is kept so both sides' losses are computed from the counts
        // before the exchange; kills are counted from startQuantity, the count before the fight.
        int tempQuantity = enemyQuantity;//临时变量,保存数量
        // The army's id goes first, so 1 means the army counters this enemy and -1 means the
        // reverse; the side that counters deals double damage.
        int stronger = FightController.ins.Stronger(armyFightController.id, enemyID);
        if (stronger == 1)
        {
            // A loss is the attacker's attack times its count, doubled here, over the defender's
            // hp, then truncated; for example, army attack 3 with 100 troops against enemy hp 5
            // removes 3*100*2/5 = 120 enemies.
            enemyQuantity -= (int)(GameData.ins.barrackList[armyFightController.id].attackData[armyFightController.level]
            * armyFightController.quantity * 2 / GameData.ins.barrackList[enemyID].hpData[enemyLevel]);
            armyFightController.quantity -= (int)(GameData.ins.barrackList[enemyID].attackData[enemyLevel] *
                tempQuantity / GameData.ins.barrackList[armyFightController.id].hpData[armyFightController.level]);
        }
        else if (stronger == 0)
        {
            enemyQuantity -= (int)(GameData.ins.barrackList[armyFightController.id].attackData[armyFightController.level]
            * armyFightController.quantity / GameData.ins.barrackList[enemyID].hpData[enemyLevel]);
            armyFightController.quantity -= (int)(GameData.ins.barrackList[enemyID].attackData[enemyLevel] *
                tempQuantity / GameData.ins.barrackList[armyFightController.id].hpData[armyFightController.level]);
        }
        else if (stronger == -1)
        {
            enemyQuantity -= (int)(GameData.ins.barrackList[armyFightController.id].attackData[armyFightController.level]
            * armyFightController.quantity / GameData.ins.barrackList[enemyID].hpData[enemyLevel]);
            // Mirror of the first branch: the enemy's damage is doubled and the army's is not.
            armyFightController.quantity -= (int)(GameData.ins.barrackList[enemyID].attackData[enemyLevel] *
                tempQuantity * 2/GameData.ins.barrackList[armyFightController.id].hpData[armyFightController.level]);
        }
        else
        {
            Debug.Log("兵种判断错误");
        }

        int result = 0;//战斗结果
        // Counts can drop below zero, and only their sign decides the outcome; each decided branch
        // appends one entry to all three kill lists, so they stay aligned by index.
        if (enemyQuantity <= 0 && armyFightController.quantity > 0)
        {
            result = 1;
            //击杀的敌方兵种
            GameData.ins.enemyKillIDs.Add(enemyID);
            GameData.ins.enemyKillLevels.Add(enemyLevel);
            GameData.ins.enemyKillQuantitys.Add(startQuantity);
            // Every outcome adds the troops killed to missionCount[5] and saves it straight away.
            GameData.ins.missionCount[5] += startQuantity;
            GameData.ins.fileManager.SaveMissionCountFile(5);

        }
        else if (armyFightController.quantity <= 0 && enemyQuantity > 0)
        {
            result = -1;
            //击杀的敌方兵种
            GameData.ins.enemyKillIDs.Add(enemyID);
            GameData.ins.enemyKillLevels.Add(enemyLevel);
            // When the enemy survives, only the troops it lost in the fight are recorded as killed.
            GameData.ins.enemyKillQuantitys.Add(startQuantity - enemyQuantity);
            GameData.ins.missionCount[5] += startQuantity - enemyQuantity;
            GameData.ins.fileManager.SaveMissionCountFile(5);
        }
        else if (enemyQuantity <= 0 && armyFightController.quantity <= 0)
        {
            result = 0;
            //击杀的敌方兵种
            GameData.ins.enemyKillIDs.Add(enemyID);
            GameData.ins.enemyKillLevels.Add(enemyLevel);
            GameData.ins.enemyKillQuantitys.Add(startQuantity);
            GameData.ins.missionCount[5] += startQuantity;
            GameData.ins.fileManager.SaveMissionCountFile(5);
        }
        else
        {
            //递归
            safeCount++;
            // Reached after 20 passes in which both sides survived.
            if (safeCount == 20)
            {
                Debug.Log("战斗结果出错");
                safeCount = 0;
                // Neither side can lose a troop any more: at 0 against 0 the next call ends it as a
                // draw and records the kill.
                enemyQuantity = 0;
                armyFightController.quantity = 0;
            }
            // The nested call's result is passed back unchanged through every level of the
            // recursion.
            result = FightResult();
        }
        // Reset on every return, so the next fight starts counting from zero.
        safeCount = 0;

        return result;
    }

    /// <summary>
    /// Both units stay hidden for one second, the fight effect's lifetime, before the loser is
    /// removed.
    /// </summary>
    private IEnumerator Fight(int i)
    {
        HideGO(transform);
        HideGO(armyGO.transform);
        yield return new WaitForSeconds(1);
        switch (i)
        {
            case -1://防守方胜利
                // The enemy won: only the army is removed, and this unit keeps its reduced count.
                Destroy(armyGO);
                UpdateQuantityText();
                break;
            case 0://同归于尽
                Destroy(armyGO);
                // Stops this unit's pending slide and delayed-fight coroutines before it goes.
                StopAllCoroutines();
                Destroy(gameObject);
                break;
            case 1://进攻方胜利
                // The army won: it is shown again with its new count.
                ShowGO(armyGO.transform);
                armyGO.GetComponent<ArmyFightController>().UpdateQuantityText();
                StopAllCoroutines();
                Destroy(gameObject);
                break;
            default:
                Debug.Log("战斗结果不正确");
                break;
        }

        // Destroy takes effect at the end of the frame, so these lines also run in the draw and
        // army-win cases; for a surviving enemy they restore visibility and centre it in its cell.
        ShowGO(transform);
        transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// SetParent in Move keeps the world position, so the unit starts offset to the right of its
    /// new cell and steps left once per frame until local x reaches zero or below. Leaving column 7
    /// it moves 0.625 per step and grows 0.003; for example, a 50-unit offset takes 80 frames and
    /// reaches scale 1.04 before being set to 1.
    /// </summary>
    private IEnumerator MoveItem(int li)
    {
        while (true)
        {
            if (li == 7)
            {
                transform.localScale += Vector3.one * 0.003f;
                transform.localPosition += Vector3.left * 0.625f;
                yield return null;
            }
            else
            {
                transform.localPosition += Vector3.left * 1;
                yield return null;
            }
            if (transform.localPosition.x <= 0)
            {
                transform.localScale = Vector3.one;
                yield break;
            }
        }
    }

    /// <summary>
    /// Makes the image and its QuantityText and LevelText children fully transparent; enemy and
    /// army units both need these children.
    /// </summary>
    public void HideGO(Transform tf)
    {
        Color HiddenColor = new Color(0, 0, 0, 0);
        tf.GetComponent<Image>().color = HiddenColor;
        tf.Find("QuantityText").GetComponent<Text>().color = HiddenColor;
        tf.Find("LevelText").GetComponent<Text>().color = HiddenColor;
    }

    /// <summary>
    /// Sets all three to opaque white, whatever colour they had before hiding.
    /// </summary>
    public void ShowGO(Transform tf)
    {
        Color ShowColor = new Color(1, 1, 1, 1);
        tf.GetComponent<Image>().color = ShowColor;
        tf.Find("QuantityText").GetComponent<Text>().color = ShowColor;
        tf.Find("LevelText").GetComponent<Text>().color = ShowColor;
    }
}
