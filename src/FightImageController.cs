/*
 * Plays the fight sound when the fight effect appears and removes the effect after one second, the
 * same time Fight keeps both units hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗时的图标控制
/// </summary>
public class FightImageController : MonoBehaviour
{
    private void Awake()
    {
        StartCoroutine("Destroy");
        //刀剑砰砰
        GameObject.Find("FightMusic").GetComponent<AudioSource>().Play();
    }

    private IEnumerator Destroy()
    {
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }
}
