/*
 * Runs a tutorial as a chain of guideGOs panels, with each button hiding one step and showing the
 * next, most of them only while GameData.ins.guide is 0. Step 0 locks the army scroll view and
 * polls until the prince count reaches 300, then moves on by itself. Step 7 locks the main scroll
 * view. ButtonGuide10 unlocks both, hides the guide, sets guide to 1 and saves it, after which the
 * gated steps do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Guide : MonoBehaviour
{
    public GameObject[] guideGOs;

    /// <summary>
    /// Shows the guide only while guide is still 0.
    /// </summary>
    public void StartButton()
    {
        if(GameData.ins.guide == 0)
        {
            gameObject.SetActive(true);
        }
    }

    public void ButtonGuide0()
    {
        guideGOs[0].SetActive(false);

        guideGOs[1].SetActive(true);

        // GameObject.Find only finds active objects, so ArmyScrollRect must be active here. The
        // final step reaches both scroll views through Canvas paths instead, which also find
        // inactive children.
        GameObject.Find("ArmyScrollRect").GetComponent<ScrollRect>().enabled = false;

        StartCoroutine("Guide1");

    }

    public void ButtonGuide1()
    {
        guideGOs[1].SetActive(false);

        guideGOs[2].SetActive(true);
    }

    public void ButtonGuide2()
    {
        if (GameData.ins.guide == 0)
        {
            guideGOs[2].SetActive(false);

            guideGOs[3].SetActive(true);
        }
    }

    public void ButtonGuide3()
    {
        if (GameData.ins.guide == 0)
        {
            guideGOs[3].SetActive(false);

            guideGOs[4].SetActive(true);
        }
    }

    public void ButtonGuide4()
    {
        if (GameData.ins.guide == 0)
        {
            guideGOs[4].SetActive(false);

            guideGOs[5].SetActive(true);
        }
    }

    public void ButtonGuide5()
    {
        if (GameData.ins.guide == 0)
        {
            guideGOs[5].SetActive(false);

            guideGOs[6].SetActive(true);
        }
    }

    public void ButtonGuide6()
    {
        if (GameData.ins.guide == 0)
        {
            guideGOs[6].SetActive(false);

            guideGOs[7].SetActive(true);

            // TrainPanel must still be active to be found, and it is hidden here.
            GameObject.Find("TrainPanel").SetActive(false);
        }
    }

    public void ButtonGuide7()
    {
        if (GameData.ins.guide == 0)
        {
            GameObject.Find("MainScrollRect").GetComponent<ScrollRect>().enabled = false;


            guideGOs[7].SetActive(false);

            guideGOs[8].SetActive(true);
        }

    }

    public void ButtonGuide8()
    {
        if (GameData.ins.guide == 0)
        {
            guideGOs[8].SetActive(false);

            guideGOs[9].SetActive(true);
        }
    }

    public void ButtonGuide9()
    {
        if (GameData.ins.guide == 0)
        {
            guideGOs[9].SetActive(false);
        }
    }

    public void ShowGuide10()
    {
        if (GameData.ins.guide == 0)
        {
            guideGOs[10].SetActive(true);
        }
    }

    public void ButtonGuide10()
    {
        GameObject.Find("Canvas").transform.Find("ArmyScene/ArmyScrollRect").GetComponent<ScrollRect>().enabled = true;
        GameObject.Find("Canvas").transform.Find("WarScene/MainScrollRect").GetComponent<ScrollRect>().enabled = true;

        gameObject.SetActive(false);

        GameData.ins.guide = 1;
        GameData.ins.fileManager.SaveGuideFile();
    }


    IEnumerator Guide1()
    {
        while(true)
        {
            // Checked every half second; break ends the coroutine once step 1 has been passed.
            yield return new WaitForSeconds(0.5f);
            if(GameData.ins.prince.currentNumber >= 300)
            {
                ButtonGuide1();
                break;
            }
        }
    }

}
