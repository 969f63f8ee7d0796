/*
 * Loads MainScene in the background with activation held back, while a coroutine pulses the alpha
 * of a text. When load progress reaches 0.9 it waits two seconds, stops the text coroutine and
 * lets the scene switch. On Android, Awake also requests READ_PHONE_STATE, and the callback it
 * subscribes is removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Noodle;

public class GameAwake : MonoBehaviour
{
    private float target;
    private AsyncOperation op;
    public Text text;
    private bool isShow = false;

    private void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            NoodlePermissionGranter.PermissionRequestCallback += OnPhoneStatePermissionGranted;
            NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.READ_PHONE_STATE);
        }
    }

    void OnPhoneStatePermissionGranted(bool b)
    {

    }

    private void OnDestroy()
    {
        NoodlePermissionGranter.PermissionRequestCallback -= OnPhoneStatePermissionGranted;
    }

    private void Start()
    {
        Debug.Log("开始LoadScene");

        op = SceneManager.LoadSceneAsync("MainScene");

        // With activation held, Unity stops progress at 0.9 until allowSceneActivation is set,
        // which is why processLoading tests for 0.9 and not 1.
        op.allowSceneActivation = false;


        StartCoroutine(processLoading());
        // Started by name because StopCoroutine with a string only stops coroutines that were
        // started this way.
        StartCoroutine("HideText");
    }

    private void Update()
    {
       
    }


    IEnumerator processLoading()
    {

        while (true)
        {

            target = op.progress;

            if (target >= 0.9f)
            {
                target = 1f;
                yield return new WaitForSeconds(2f);
                StopCoroutine("HideText");
                op.allowSceneActivation = true;
                yield break;
            }
            yield return 0;


        }
    }

    IEnumerator HideText()
    {
        while (true)
        {
            Color color = text.color;
            // Alpha rises 0.025 per frame up to 1, holds for half a second, then falls 0.015 per
            // frame. isShow is never cleared, so the rise happens only once.
            if (color.a >= 1f && !isShow)
            {
                isShow = true;
                yield return new WaitForSeconds(0.5f);
            }

            if (!isShow)
            {
                color.a += 0.025f;
                text.color = color;
                yield return null;
            }
            else
            {
                color.a -= 0.015f;
                text.color = color;
                yield return null;
            }
        }
    }

}
