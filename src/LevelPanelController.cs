/*
 * Refreshes each star from GameData every time the panel is enabled. Starting a level puts the
 * battle prefab under the Canvas, starts it at that level, and hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡选择面板，每关一个按钮，通关的关卡显示亮星
/// </summary>
public class LevelPanelController : MonoBehaviour
{
    public Image[] starImages;

    private void OnEnable()
    {
        for (int i = 0; i < starImages.Length; i++)
        {
            // Only the value 1 counts as passed; any other value shows the dark star.
            starImages[i].sprite = GameData.ins.levelPassed[i] == 1 ? GameData.ins.starBrightSprite : GameData.ins.starDarkSprite;
        }
    }

    //开始关卡，与FightController.Restart相同
    public void StartLevel(int level)
    {
        GameObject GO = (GameObject)Instantiate(Resources.Load("Prefabs/FightScene"), GameObject.Find("Canvas").transform);
        GO.GetComponent<FightController>().InitEnemy(level);
        gameObject.SetActive(false);
    }
}
