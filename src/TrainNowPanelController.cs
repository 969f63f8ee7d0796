/*
 * Labels a panel with the queued count of the barrack GameData marks as training, read in
 * OnEnable, which must run before TrainReward. That callback moves the whole queue into the
 * barrack's units and mission counter 3, saves both, refreshes that barrack's controller and hides
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 看广告立即完成GameData.ins.isTrainingBarrack的训练队列
/// </summary>
public class TrainNowPanelController : MonoBehaviour
{
    Barrack barrack;
    public Text text;

    private void OnEnable()
    {
        barrack = GameData.ins.isTrainingBarrack;
        // Throws if chineseName is under two characters long.
        text.text = "观看视频立即完成" + GameData.ins.trainingQuantity[barrack.id] + "个" + barrack.chineseName.Substring(0, 2) + "的训练";
    }

    //广告回调：与计时完成训练相同
    public void TrainReward()
    {
        int i = barrack.id;
        barrack.currentNumber += GameData.ins.trainingQuantity[i];
        GameData.ins.missionCount[3] += GameData.ins.trainingQuantity[i];
        GameData.ins.trainingQuantity[i] = 0;
        GameData.ins.fileManager.SaveTrainingFile(i);
        GameData.ins.fileManager.SaveMissionCountFile(3);

        GameData.ins.isTrainingBarrack = barrack;
        GameData.ins.barrackControllers[i].UpdateTrainCurrentNumber();
        GameData.ins.barrackControllers[i].transform.Find("TrainText").gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
