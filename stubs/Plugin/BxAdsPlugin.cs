// Stand-in for the Android ads/services plugin (com.bridadex.BxAds), written for this project;
// not the real thing: it prints each call and answers as STAND-INS.md section 2 says.
using System;

using UnityPlayer = com.unity3d.player.UnityPlayer;

namespace com.bridadex
{
    // Reached by reflection from AndroidJavaClass("com.bridadex.BxAds").CallStatic(name, args):
    // one public static method per name and argument count that BxAds.cs uses, with the
    // parameter types C# boxes there (int, long, bool, string).
    public static class BxAds
    {
        private const string Receiver = "BxAds";

        private static bool s_adsEnabled = true;
        private static int s_adReward;
        private static string s_language = "en";

        private static void Log(string name, params object[] args)
        {
            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                parts[i] = args[i] == null ? "null" : args[i].ToString();
            }
            Console.WriteLine("[plugin] " + name + "(" + string.Join(", ", parts) + ")");
        }

        // Interstitials: the ad closes at once.

        public static void OnLoaded()
        {
            Log("OnLoaded");
            UnityPlayer.UnitySendMessage(Receiver, "onAdLoadClosedResult", "");
        }

        public static void OnWin(int a, int b)
        {
            Log("OnWin", a, b);
            UnityPlayer.UnitySendMessage(Receiver, "onAdWinClosedResult", "");
        }

        public static void OnDie(int a, int b)
        {
            Log("OnDie", a, b);
            UnityPlayer.UnitySendMessage(Receiver, "onAdLoseClosedResult", "");
        }

        public static void OnDie(int a, int b, bool onInGameExit)
        {
            Log("OnDie", a, b, onInGameExit);
            UnityPlayer.UnitySendMessage(Receiver, "onAdLoseClosedResult", "");
        }

        public static void OnApplicationExit()
        {
            Log("OnApplicationExit");
            UnityPlayer.UnitySendMessage(Receiver, "onAdExitClosedResult", "");
        }

        public static void OnCustomEvent() { Log("OnCustomEvent"); }

        public static void OnMoreGames() { Log("OnMoreGames"); }

        public static void EnterInGame() { Log("EnterInGame"); }

        public static void ExitInGame() { Log("ExitInGame"); }

        // Banner

        public static bool IsBannerShowing()
        {
            Log("IsBannerShowing");
            return false;
        }

        public static void SetBannerPosition(int position) { Log("SetBannerPosition", position); }

        // Ads on/off (a purchase turns them off)

        public static void SetAdsEnabled(bool enabled)
        {
            Log("SetAdsEnabled", enabled);
            s_adsEnabled = enabled;
        }

        public static bool IsAdsEnabled()
        {
            Log("IsAdsEnabled");
            return s_adsEnabled;
        }

        // Coins and rewarded ads: no reward is ever given.

        public static bool IsGetCoinsAvailable()
        {
            Log("IsGetCoinsAvailable");
            return false;
        }

        public static void ShowGetCoinsAd()
        {
            Log("ShowGetCoinsAd");
            UnityPlayer.UnitySendMessage(Receiver, "OnGetCoinsAdClosed", "false");
        }

        public static void SetAdReward(int reward)
        {
            Log("SetAdReward", reward);
            s_adReward = reward;
        }

        public static int GetAdReward()
        {
            Log("GetAdReward");
            return s_adReward;
        }

        public static bool IsRewardedAdAvailableToShow()
        {
            Log("IsRewardedAdAvailableToShow");
            return false;
        }

        public static bool IsAdRewardAvailable()
        {
            Log("IsAdRewardAvailable");
            return false;
        }

        public static void ShowRewardedAd(string action)
        {
            Log("ShowRewardedAd", action);
            UnityPlayer.UnitySendMessage(Receiver, "onAdRewardedClosedResult", "");
        }

        // Custom (native) ads

        public static bool isCustomAdAvailable()
        {
            Log("isCustomAdAvailable");
            return false;
        }

        public static void showCustomAd(int position) { Log("showCustomAd", position); }

        public static void hideNativeAd() { Log("hideNativeAd"); }

        // Analytics

        public static void SaveEvent(string screen, string category, string action, string label)
        {
            Log("SaveEvent", screen, category, action, label);
        }

        public static void SaveEvent(string screen, string category, string action, string label, long value)
        {
            Log("SaveEvent", screen, category, action, label, value);
        }

        // Rate, feedback, share, prompt

        public static int IsRateAvailable()
        {
            Log("IsRateAvailable");
            return 1;
        }

        public static void HasRated() { Log("HasRated"); }

        public static void SendFeedback() { Log("SendFeedback"); }

        public static void Share(string subject, string message, string url) { Log("Share", subject, message, url); }

        public static void ShowMsgWithCB(string title, string msg, string objectName, string method)
        {
            Log("ShowMsgWithCB", title, msg, objectName, method);
            Console.WriteLine("[plugin] prompt: " + title + ": " + msg + " -> answered no");
            UnityPlayer.UnitySendMessage(objectName, method, "false");
        }

        // Google+ and Google Play Games

        public static void ShowGooglePlusOne() { Log("ShowGooglePlusOne"); }

        public static void HideGooglePlusOne() { Log("HideGooglePlusOne"); }

        public static void ShowLeaderboard(string id) { Log("ShowLeaderboard", id); }

        public static void ShowLeaderboards() { Log("ShowLeaderboards"); }

        public static void SubmitScore(string id, long score) { Log("SubmitScore", id, score); }

        public static void ShowAchievements() { Log("ShowAchievements"); }

        public static void UnlockAchievement(string id) { Log("UnlockAchievement", id); }

        public static void UnlockIncrementalAchievement(string id, int increment)
        {
            Log("UnlockIncrementalAchievement", id, increment);
        }

        // Cross promotion: "targetUrl|imageUrl;targetUrl|imageUrl..." from the environment.

        public static string GetCrossPromotionAds()
        {
            Log("GetCrossPromotionAds");
            return Environment.GetEnvironmentVariable("BXADS_CROSS_PROMOTION") ?? "";
        }

        // Local notifications and daily reward

        public static void AddGameNotification(string title, string description, int time, int priority, int repeats, string iconName)
        {
            Log("AddGameNotification", title, description, time, priority, repeats, iconName);
        }

        public static void SetGameNotificationActive(bool active) { Log("SetGameNotificationActive", active); }

        public static void ClearGameNotifications() { Log("ClearGameNotifications"); }

        public static void DailyRewardInit(bool notify) { Log("DailyRewardInit", notify); }

        public static bool IsDailyRewardAvailable()
        {
            Log("IsDailyRewardAvailable");
            return false;
        }

        public static string GetDailyRewardId()
        {
            Log("GetDailyRewardId");
            return "";
        }

        public static int GetDailyRewardValue()
        {
            Log("GetDailyRewardValue");
            return -1;
        }

        public static string GetDailyRewardTitle()
        {
            Log("GetDailyRewardTitle");
            return "";
        }

        public static string GetDailyRewardDescription()
        {
            Log("GetDailyRewardDescription");
            return "";
        }

        // Language and properties

        public static string getBXvalues(string property, string defaultValue)
        {
            Log("getBXvalues", property, defaultValue);
            return defaultValue;
        }

        public static string Getapplicationlanguage()
        {
            Log("Getapplicationlanguage");
            return s_language;
        }

        public static void Setapplicationlanguage(string language)
        {
            Log("Setapplicationlanguage", language);
            s_language = language;
        }

        public static string GetStringProperty(string property, string defaultValue)
        {
            Log("GetStringProperty", property, defaultValue);
            return defaultValue;
        }

        public static int GetIntProperty(string property, int defaultValue)
        {
            Log("GetIntProperty", property, defaultValue);
            return defaultValue;
        }
    }
}
