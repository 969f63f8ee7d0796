/*
 * Plays a looping tutorial animation of a hand dragging a soldier across the fight screen while
 * the fight is paused. Enabling the object pauses the fight and starts the loop; destroying it,
 * usually through Close, stops the loop and resumes the fight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuideFight : MonoBehaviour
{
    public Image handImage;
    public Image armyImage;
    public Sprite handSprite1;
    public Sprite handSprite2;

    void OnEnable()
    {
        StartCoroutine("Guide");
        // The pause is lifted only in OnDestroy, so disabling this object without destroying it
        // leaves the fight paused.
        FightController.ins.isPause = true;
    }

    void OnDestroy()
    {
        StopCoroutine("Guide");
        FightController.ins.isPause = false;
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    IEnumerator Guide()
    {
        while (true)
        {
            // Each cycle restarts from fixed positions; the hand keeps its offset of (34, -42)
            // from the soldier because both then move by the same step.
            handImage.transform.localPosition = new Vector3(34, -42, 0);
            handImage.sprite = handSprite1;
            armyImage.transform.localPosition = new Vector3(0, 0, 0);
            armyImage.gameObject.SetActive(false);
        // Realtime waits run regardless of Time.timeScale.
        yield return new WaitForSecondsRealtime(0.5f);
            handImage.sprite = handSprite2;
            armyImage.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(0.5f);
            while (true)
            {
                // Each frame moves both images by (-1.1, 0.85); starting from x = 0 the soldier
                // passes -110 after about 100 frames, when the hand switches back and the cycle
                // repeats after one second.
                if (armyImage.transform.localPosition.x >= -110)
                {
                    handImage.transform.localPosition += Vector3.left * 1.1f;
                    handImage.transform.localPosition += Vector3.up * 0.85f;
                    armyImage.transform.localPosition += Vector3.left * 1.1f;
                    armyImage.transform.localPosition += Vector3.up * 0.85f;
                    yield return null;
                }
                else
                {
                    handImage.sprite = handSprite1;
                    yield return new WaitForSecondsRealtime(1);
                    break;
                }
            }
        }
    }
}
