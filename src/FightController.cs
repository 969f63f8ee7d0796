/*
 * Runs one battle on three lanes and serves as the hub that unit controllers reach through the
 * static ins. Awake resets the kill records and lists and switches the music; InitEnemy, called
 * after the prefab is created, splits the level's troop types into groups. Start waits three
 * seconds, puts one enemy in each lane's column 7, then loops: every three seconds it moves all
 * army units and enemies, and a second later sends reinforcements chosen through PutRule and the
 * counter table in Stronger. When the last enemy is destroyed with no groups left, GameOverTest
 * compares scores and shows the win or lose panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//敌方兵种信息
public struct EnemyGroup
{
    public int id;//兵种编号
    /// <summary>
    /// Troops in this one group after the type's total has been split into batches.
    /// </summary>
    public int number;//总数
    public int level;//兵小级
}

/// <summary>
/// 战斗控制器
/// </summary>
public class FightController : MonoBehaviour
{
    public ArmyIconController[] armyIconControllers;
    /// <summary>
    /// Indexed by isShowingID, 0-3 for the choices 10, 100, 500 and 1000.
    /// </summary>
    public Image[] quantityButtons;//显示总数量的按钮
    public Sprite[] ArmySprites;//兵种图集Sprites

    /// <summary>
    /// Index of the highlighted quantity button; ButtonSelect resets this button before moving the
    /// highlight.
    /// </summary>
    public int isShowingID = 0;
    public int isShowingNumber = 0;//显示总数量

    public Sprite buttonIsOnSprite;
    public Sprite buttonNormalSprite;

    //被选中上阵的兵种
    public int isSelectArmyID;
    //文本分数
    public Text armyScoreText;
    public Text enemyScoreText;

    /// <summary>
    /// Set in Awake, so it points at the most recently created battle.
    /// </summary>
    public static FightController ins;

    //临时变量
    private EnemyFightController ec;
    /// <summary>
    /// Scratch values passed from DispatchEnemy to PutRule: the new enemy and the id of the army
    /// unit it is matched against.
    /// </summary>
    private int armyID;
    public Enemy enemy;
    /// <summary>
    /// Batch count of the last type processed by InitEnemy.
    /// </summary>
    public int batch; 
    public int enemyLength; 
    public int level;
    //搜集整个关的敌方兵力情况
    public List<EnemyGroup> enemyGroups;
    //3条路线7、1对应的部分
    public Transform grid1_7;
    public Transform grid2_7;
    public Transform grid3_7;
    public Transform grid1_1;
    public Transform grid2_1;
    public Transform grid3_1;
    //所有敌方战斗组件
    public List<EnemyFightController> enemyFightControllers;
    //游戏暂停
    public bool isPause = false;

    private void Awake()
    {
        // Set first, so enemy units created later find this controller; Awake runs inside
        // Instantiate, so the lists already exist when Restart calls InitEnemy on a new copy.
        ins = this;
        //清空
        GameData.ins.enemyKillIDs.Clear();
        GameData.ins.enemyKillLevels.Clear();
        GameData.ins.enemyKillQuantitys.Clear();

        //灰化按钮
        GameData.ins.bgController.GrayButtons();

        enemyGroups = new List<EnemyGroup>();
        enemyFightControllers = new List<EnemyFightController>();
        armyScoreText.text = "0";
        enemyScoreText.text = "0";

        GameObject.Find("BGMusic").GetComponent<AudioSource>().Stop();
        GameObject.Find("FightBGMusic").GetComponent<AudioSource>().Play();

        //引导
        if (GameData.ins.guide == 0)
        {
            Instantiate(Resources.Load("Prefabs/Guide"), transform);
        }
    }

    public void ShowGuide()
    {
        Instantiate(Resources.Load("Prefabs/Guide"), transform);
    }

    private void Start()
    {
        // Preset so that ButtonSelect's first step resets button 1, the same button it then
        // highlights.
        isShowingID = 1;//100
        ButtonSelect(100);
        StartCoroutine("DispatchEnemyBegin");
    }

    public void InitEnemy(int level)
    {
        // Kept for Win, which marks this level passed, and for Restart, which rebuilds it.
        this.level = level;
        enemy = GameData.ins.enemy[level];

        //一关的兵种种类数量
        enemyLength = enemy.enemyid.Length; //兵种种类数

        for (int i = 0; i < enemyLength; i++)
        {
            //将每一种兵分为3-5批
            batch = Random.Range(3, 6);
            // Random.Range gives 3-5 batches; for example, 100 troops in 3 batches make three
            // groups of 33, and the integer division drops the remaining 1.
            for (int j = 0; j < batch; j++)
            {
                EnemyGroup eG;
                eG.id = enemy.enemyid[i];
                eG.level = enemy.enemyLevel[i];
                eG.number = enemy.enemyNumber[i] / batch;//兵种总数除以批次
                enemyGroups.Add(eG);
            }
        }
    }

    //开局出怪，游戏暂停相关
    private IEnumerator DispatchEnemyBegin()
    {
        // Waits frame by frame while paused, then three seconds of scaled time, so a pause during
        // those seconds stretches them too.
        while (true)
        {
            if (isPause)
            {
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(3);

                // Opening wave: one enemy per lane, each from a random group.
                DispatchEnemyOnStart();
                // The main loop starts only after the opening wave.
                StartCoroutine("StartGame");
                yield break;
            }
        }
    }

    public void DispatchEnemyOnStart()
    {
        PutEnemy(grid1_7).InitEnemyRandom();
        PutEnemy(grid2_7).InitEnemyRandom();
        PutEnemy(grid3_7).InitEnemyRandom();
    }

    /// <summary>
    /// Creates an enemy in the given cell and registers it, so StartGame moves it and BeefUpEnemy
    /// counts it; the caller then calls one of its Init methods.
    /// </summary>
    private EnemyFightController PutEnemy(Transform transform)
    {
        GameObject GO = (GameObject)Instantiate(Resources.Load("Prefabs/EnemyImage"), transform);
        enemyFightControllers.Add(GO.GetComponent<EnemyFightController>());
        return GO.GetComponent<EnemyFightController>();
    }

    private void Update()
    {
        // BGMusic is stopped whenever it plays during a battle, including after an old battle's
        // OnDestroy restarts it during Restart.
        if (GameObject.Find("BGMusic").GetComponent<AudioSource>().isPlaying)
        {
            GameObject.Find("BGMusic").GetComponent<AudioSource>().Stop();
            GameObject.Find("FightBGMusic").GetComponent<AudioSource>().Play();
        }

        // Every WaitForSeconds here runs on scaled time, so a time scale of zero freezes the game
        // loop and its countdowns.
        if (isPause)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
    private void OnDestroy()
    {
        // Resetting the time scale keeps a battle closed while paused from leaving the game
        // frozen.
        Time.timeScale = 1;
        GameObject.Find("BGMusic").GetComponent<AudioSource>().Play();
        //引导相关
        if (GameData.ins.guide == 0)
        {
            GameObject.Find("Guide").GetComponent<Guide>().ShowGuide10();
        }
    }
    //选择关卡数量按钮事件
    public void ButtonSelect(int n)
    {
        //按钮精灵
        quantityButtons[isShowingID].sprite = buttonNormalSprite;
        // A value other than 10, 100, 500 or 1000 is stored but leaves isShowingID as it was, so
        // the same button is highlighted again.
        isShowingNumber = n;
        switch (n)
        {
            case 10:
                isShowingID = 0;
                break;
            case 100:
                isShowingID = 1;
                break;
            case 500:
                isShowingID = 2;
                break;
            case 1000:
                isShowingID = 3;
                break;
            default:
                break;
        }
        quantityButtons[isShowingID].sprite = buttonIsOnSprite;

        //刷新字体颜色
        foreach (ArmyIconController item in armyIconControllers)
        {
            item.ChangeTextColor(n);
        }
    }

    /// <summary>
    /// 判断我方兵种对敌方兵种的克制情况，返回-1标示传入的第二个参数克制第一个，返回1标示第一个兵克制第二个
    /// 0标示克制相同或者不克制
    /// </summary>
    /// <param name="i">我方兵种id</param>
    /// <param name="j">敌方兵种id</param>
    /// <returns></returns>
    public int Stronger(int i, int j)
    {
        // Ids i and i+5 share a row, and in each row the columns for j and j+5 match, so the table
        // acts on the id modulo 5. Types 0 and 5 as first argument never counter; 4 and 9 always
        // do. Among 1, 2 and 3 the cycle holds both ways, as Stronger(1,2)=1 and Stronger(2,1)=-1.
        // Type 4 is not mirrored for type 0: Stronger(4,0)=1 but Stronger(0,4)=0.
        if (i == 0 || i == 5)
        {
            return 0;
        }
        if (i == 1 || i == 6)//蛮族
        {
            switch (j)
            {
                case 0:
                return 0;
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 3:
                    return -1;
                case 4:
                    return -1;
                case 5:
                    return 0;
                case 6:
                    return 0;
                case 7:
                    return 1;
                case 8:
                    return -1;
                case 9:
                    return -1;
                default:
                    // Unknown ids are logged and count as no counter.
                    Debug.Log("兵种判断克制失败j");
                    return 0;
            }
        }
        else if (i == 2 || i == 7)//密宗
        {
            switch (j)
            {
                case 0:
                    return 0;
                case 1:
                    return -1;
                case 2:
                    return 0;
                case 3:
                    return 1;
                case 4:
                    return -1;
                case 5:
                    return 0;
                case 6:
                    return -1;
                case 7:
                    return 0;
                case 8:
                    return 1;
                case 9:
                    return -1;
                default:
                    Debug.Log("兵种判断克制失败j");
                    return 0;
            }
        }
        else if (i == 3 || i == 8)//喇嘛
        {
            switch (j)
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return -1;
                case 3:
                    return 0;
                case 4:
                    return -1;
                case 5:
                    return 0;
                case 6:
                    return 1;
                case 7:
                    return -1;
                case 8:
                    return 0;
                case 9:
                    return -1;
                default:
                    Debug.Log("兵种判断克制失败j");
                    return 0;
            }
        }
        else if (i == 4 || i == 9)//唐军
        {
            return 1;
        }
        else
        {
            Debug.Log("兵种判断克制失败i");
            return 0;
        }
    }

    #region 游戏暂停相关
    public void PauseGame()
    {
        // Update turns this flag into Time.timeScale on the next frame.
        isPause = true;
    }
    public void ContinueGame()
    {
        isPause = false;
    }

    #endregion


    private IEnumerator StartGame()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);

            // Only active army units under Grids are found, since GetComponentsInChildren skips
            // inactive objects by default.
            ArmyFightController[] armyFightControllers = GameObject.Find("Grids").GetComponentsInChildren<ArmyFightController>();
            if(armyFightControllers != null)
            {
                foreach (ArmyFightController item in armyFightControllers)
                {
                    item.Move();
                }

            }
            if(enemyFightControllers != null)
            {
                // Destroy is deferred to the end of the frame, so enemies that reach column 1
                // leave this list only after the loop ends.
                foreach (EnemyFightController item in enemyFightControllers)
                {
                    item.Move();
                }
            }
            // Reinforcements come one second after movement, as long as groups remain.
            yield return new WaitForSeconds(1);
            if (enemyGroups.Count != 0)
            {
                DispatchEnemy();
            }
        }
    }
    private void DispatchEnemy()
    {
        //容错
        if(enemyGroups.Count == 0)
        {
            return;
        }
            // Each lane whose column-1 cell holds an army unit gets a new enemy in its column 7,
            // matched by PutRule against that unit; the group count is rechecked between lanes
            // because each placement consumes a group.
            bool Putted = false;
            if (grid1_1.transform.Find("ArmyImage(Clone)"))
            {
                Putted = true;
                armyID = grid1_1.transform.Find("ArmyImage(Clone)").
                    GetComponent<ArmyFightController>().id;
                ec = PutEnemy(grid1_7);
                PutRule();
            }
        //容错
        if (enemyGroups.Count == 0)
        {
            return;
        }
        if (grid2_1.transform.Find("ArmyImage(Clone)"))
            {
                Putted = true;
                armyID = grid2_1.transform.Find("ArmyImage(Clone)").
                    GetComponent<ArmyFightController>().id;
                ec = PutEnemy(grid2_7);
               PutRule();
            }
        //容错
        if (enemyGroups.Count == 0)
        {
            return;
        }
        if (grid3_1.transform.Find("ArmyImage(Clone)"))
            {
                Putted = true;
                armyID = grid3_1.transform.Find("ArmyImage(Clone)").
                    GetComponent<ArmyFightController>().id;
                ec = PutEnemy(grid3_7);
                PutRule();
            }
            // When no lane had such an army unit, a single enemy goes to the weakest lane instead.
            if (!Putted)
            {
                BeefUpEnemy();
            }
    }
    public void PutRule()
    {
        // Needs ec and armyID set by the caller. The enemy type goes first in Stronger, so 1 means
        // the group counters the army unit. It takes the first group that counters the unit, then
        // the first neutral one, else a random one; for example, against army id 2 a group of id 1
        // is taken, since Stronger(1,2)=1.
        bool isSpecial = false;
            for (int i = 0; i < enemyGroups.Count; i++)
            {
                if (Stronger(enemyGroups[i].id,armyID)==1)
                {
                    ec.InitEnemy(i);
                    isSpecial = true;
                    break;
                }
            }
            if (!isSpecial)
            {
                for (int i = 0; i < enemyGroups.Count; i++)
                {
                    if (Stronger(enemyGroups[i].id, armyID) == 0)
                {
                        ec.InitEnemy(i);
                        isSpecial = true;
                        break;
                    }
                }
            }
            if (!isSpecial)
            {
                // Reached only when the army unit counters every remaining group.
                ec.InitEnemyRandom();
            }
    }

    //当战役界面谁也不动的时候，增援时调用，使得三个兵线动态平衡
    private void BeefUpEnemy()
    {
        //容错
        if (enemyFightControllers.Count == 0)
        {
            // With no enemies on the field, one wave is placed in each lane while waves remain.
            PutEnemy(grid1_7).InitEnemyRandom();
            // Lane 1 needs no check, since DispatchEnemy returns early when no groups are left.
            if (enemyGroups.Count != 0) PutEnemy(grid2_7).InitEnemyRandom();
            if (enemyGroups.Count != 0) PutEnemy(grid3_7).InitEnemyRandom();
            return;
        }

        // A lane's strength is the total troop count of its enemies; units with any other line
        // value are not counted.
        int lengthSum1 = 0;
        int lengthSum2 = 0;
        int lengthSum3 = 0;

        foreach (EnemyFightController item in enemyFightControllers)
        {
            if (item.line == 1)
            {
                lengthSum1 += item.enemyQuantity;
            }
            else if(item.line == 2)
            {
                lengthSum2 += item.enemyQuantity;
            }
            else if(item.line == 3)
            {
                lengthSum3 += item.enemyQuantity;
            }
        }
        // The smallest total wins and ties go to the lower lane: totals 20, 20 and 50 pick lane 1,
        // and 40, 40 and 10 pick lane 3.
        if (lengthSum1 <= lengthSum2 && lengthSum1 <= lengthSum3)
        {
            ec = PutEnemy(grid1_7);
            ec.InitEnemyRandom();
        }
        else if(lengthSum2 <= lengthSum1 && lengthSum2 <= lengthSum3)
        {
            ec = PutEnemy(grid2_7);
            ec.InitEnemyRandom();
        }
        else if(lengthSum3 <= lengthSum1 && lengthSum3 <= lengthSum2)
        {
            ec = PutEnemy(grid3_7);
            ec.InitEnemyRandom();

        }
    }

    public void GameOverTest()
    {
        // Called from each enemy's OnDestroy after that enemy has left the list, so the last enemy
        // destroyed with no groups left ends the battle.
        if (enemyFightControllers.Count == 0 && enemyGroups.Count == 0)
        {
            if (!gameObject.activeInHierarchy)//非当前界面，可能是窗口到了战役界面又有游戏结束事件了
            {
                return;
            }
            // Stopped by the same name it was started with, so no more moves or spawns follow.
            StopCoroutine("StartGame");
            ArmyFightController[] afs = GetComponentsInChildren<ArmyFightController>();
            foreach (ArmyFightController af in afs)
            {
                // The third character of the cell name is the column; units in column 0 are
                // skipped.
                if (af.transform.parent.name.Substring(2, 1) != "0")//不是塔的兵才能胜利
                {
                    af.AddScore();
                }
            }
            // Scores are kept as text and parsed back here.
            int scoreArmy = int.Parse(armyScoreText.text);
            int scoreEnemy = int.Parse(enemyScoreText.text);
            // A tie counts as a loss.
            if(scoreArmy > scoreEnemy)
            {
                StartCoroutine("Win");
            }
            else if(scoreArmy <= scoreEnemy)
            {
                StartCoroutine("Lose");
            }
        }
    }

    private IEnumerator Win()
    {
        yield return new WaitForSeconds(3);
        transform.Find("ClosePanel").gameObject.SetActive(false);
        // Clears any pause, so Update restores the time scale while the panel is up.
        isPause = false;
        transform.Find("WinPanel").gameObject.SetActive(true);

        //记录通过等级
        GameData.ins.levelPassed[level] = 1;
        //写入本地文件
        GameData.ins.fileManager.SaveLevelPassedFile(level);
    }
    private IEnumerator Lose()
    {
        yield return new WaitForSeconds(3);
        transform.Find("ClosePanel").gameObject.SetActive(false);
        isPause = false;
        transform.Find("LosePanel").gameObject.SetActive(true);

        if (GameData.ins.guide == 0)
        {
            transform.Find("LosePanel/RetryButton").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("LosePanel/RetryButton").gameObject.SetActive(true);
        }
        GameObject.Find("LoseMusic").GetComponent<AudioSource>().Play();
    }

    //再次战斗
    //引导相关，失败后就不允许重来并退出了
    public void Restart()
    {
        // A fresh copy of the scene prefab replaces this one: its Awake points ins at the new
        // copy, then InitEnemy rebuilds the groups for the same level.
        GameObject GO = (GameObject)Instantiate(Resources.Load("Prefabs/FightScene"), GameObject.Find("Canvas").transform);
        GO.GetComponent<FightController>().InitEnemy(level);
        GameObject.Find("WarScene").transform.Find("LevelPanel").gameObject.SetActive(false);
        // This copy's OnDestroy restarts BGMusic, which the new copy's Update stops again.
        Destroy(gameObject);
    }

    public void CloseButton()
    {
        GameObject.Find("WarScene").transform.Find("LevelPanel").gameObject.SetActive(true);
        GameData.ins.bgController.CloseWarScene();
        Destroy(gameObject);
    }
    public void ClickMusicPlay()
    {
        GameObject.Find("ClickMusic").GetComponent<AudioSource>().Play();
    }
}
