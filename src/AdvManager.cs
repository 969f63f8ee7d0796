/*
 * Shows rewarded video ads and grants the matching in-game reward once the ad SDK reports the
 * reward as given. Each public show method checks that a video is ready, asks the Polymer SDK to
 * play it under the "REWARD_VIDEO" placement, and records in the shared type field which reward is
 * owed. The SDK callback registered in Awake later reads that field to choose the reward. If no
 * video is ready, a failure image is shown briefly instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Polymer;

public class AdvManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recent instance so other scripts can call the show methods without
    /// holding a reference.
    /// </summary>
    public static AdvManager ins;

    //玩家点击将展示的广告区分类型
    public enum AdvType
    {
        goldPlus,
        refreshShop,
        reward,
        train
    }
    /// <summary>
    /// Reward owed for the video now playing; it is overwritten by each show call and read by the
    /// reward callback.
    /// </summary>
    public AdvType type;
    public GameObject failImageGO;

    void Awake()
    {
        ins = this;
        // Analytics starts with a different key and channel on Android and iOS; other platforms
        // skip the start call but still run the remaining setup.
        if (Application.platform == RuntimePlatform.Android)
        {
            Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_ANDROID_APP_KEY", "3839");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_IOS_APP_KEY", "apple");
        }
        Umeng.Analytics.SetLogEnabled(true);
        PolyBaseApi.initPolyAdSDK(2);
        // The handler is subscribed once per Awake and never removed here.
        UPSDK.UPRewardDidGivenCallback += ForRewardDidGiven;
    }

    private void ForRewardDidGiven(string placeId, string msg)
    {
        // Rewards for any other placement id are ignored.
        if (placeId == "REWARD_VIDEO")
        {
            //暴击金币
            if (type == AdvType.goldPlus)
            {
                GameData.ins.goldPlus.Reward();
            }
            //刷新商店
            else if (type == AdvType.refreshShop)
            {
                GameData.ins.shopController.RewardRefreshShop();
            }
            //转盘抽奖
            else if (type == AdvType.reward)
            {
                // The win and train panels are looked up by hierarchy name at reward time, so they
                // must exist and be active under those names.
                GameObject.Find("WinPanel").GetComponent<WinPanel>().Reward();
            }
            //兵营免费抽奖
            else if (type == AdvType.train)
            {
                GameObject.Find("Canvas").transform.Find("ArmyScene/TrainNowPanel").GetComponent<TrainNowPanelController>().TrainReward();
            }
            //未知类型
            else
            {
                Debug.Log("广告回调失败");
            }
        }
    }

    //展示激励视频广告  暴击金币
    public void GoldPlusAdvertising()
    {
        if (PolyBaseApi.isRewardReady())
        {
            PolyBaseApi.showRewardAd("REWARD_VIDEO");
            type = AdvType.goldPlus;
        }
        else
        {
            StartCoroutine("ShowFailedMessage");
        }
    }

    //展示激励视频广告  刷新商店
    public void RefreshShopAdvertising()
    {
        if (PolyBaseApi.isRewardReady())
        {
            PolyBaseApi.showRewardAd("REWARD_VIDEO");
            type = AdvType.refreshShop;
        }
        else
        {
            StartCoroutine("ShowFailedMessage");
        }
    }

    //展示激励视频广告  转盘抽奖
    public void RewardAdvertising()
    {
        if (PolyBaseApi.isRewardReady())
        {
            PolyBaseApi.showRewardAd("REWARD_VIDEO");
            type = AdvType.reward;
        }
        else
        {
            StartCoroutine("ShowFailedMessage");
        }
    }

    //展示激励视频广告  兵营免费抽奖
    public void TrainAdvertising()
    {
        if (PolyBaseApi.isRewardReady())
        {
            PolyBaseApi.showRewardAd("REWARD_VIDEO");
            type = AdvType.train;
        }
        else
        {
            StartCoroutine("ShowFailedMessage");
        }
    }

    //广告准备失败提示
    IEnumerator ShowFailedMessage()
    {
        // Moving the image to the last sibling draws it above the other UI under the same parent.
        failImageGO.transform.SetAsLastSibling();
        failImageGO.SetActive(true);
        yield return new WaitForSeconds(1);
        failImageGO.SetActive(false);
    }
}
