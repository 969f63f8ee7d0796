// Stand-ins for the plug-ins the scripts call: Polymer's rewarded-video ads (PolyBaseApi, UPSDK),
// Umeng analytics and Noodle's Android permission granter. No ad network, analytics service or
// device is reached: the ad "plays" and rewards one frame later, analytics only logs, the
// permission is granted.
using System;
using StandIn;
using UnityEngine;

namespace Polymer
{
    public static class PolyBaseApi
    {
        // Tests may set this false to see the failure path.
        public static bool rewardReady = true;

        public static void initPolyAdSDK(int sdkType) { }
        public static bool isRewardReady() { return rewardReady; }

        public static void showRewardAd(string placeId)
        {
            Engine.Later(() => UPSDK.GiveReward(placeId));
        }

        internal static void Reset()
        {
            rewardReady = true;
            UPSDK.Reset();
        }
    }

    public static class UPSDK
    {
        public static event Action<string, string> UPRewardDidGivenCallback;

        internal static void GiveReward(string placeId)
        {
            if (UPRewardDidGivenCallback != null) UPRewardDidGivenCallback(placeId, "reward given");
        }

        internal static void Reset() { UPRewardDidGivenCallback = null; }
    }
}

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Debug.Log("Umeng: " + channelId); }
        public static void SetLogEnabled(bool value) { }
    }
}

namespace Noodle
{
    public static class NoodlePermissionGranter
    {
        public enum NoodleAndroidPermission { READ_PHONE_STATE }

        public static event Action<bool> PermissionRequestCallback;

        public static void GrantPermission(NoodleAndroidPermission permission)
        {
            if (PermissionRequestCallback != null) PermissionRequestCallback(true);
        }

        internal static void Reset() { PermissionRequestCallback = null; }
    }
}
