/*
 * Puts the prince count, cut to a whole number, in princeText and then saves it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 王子面板
/// </summary>
public class PrinceController : MonoBehaviour
{
    public Text princeText;

    //刷新王子数量并保存
    public void UpdatePrincePanel()
    {
        princeText.text = ((int)GameData.ins.prince.currentNumber).ToString();
        GameData.ins.fileManager.ChangePrinceNumberFile();
    }
}
