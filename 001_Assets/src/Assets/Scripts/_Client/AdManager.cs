/*
 * Answers the game's ad calls without any ads: isVideoAd is false, ShowVideoAd only logs the
 * reward type, and the other Show methods are empty.
 */
using LorleMex;

// The ad networks are not part of the game: no ad is ever shown, so no video reward is ever given.
public static class AdManager
{
    public static bool isVideoAd()
    {
        return false;
    }

    public static void ShowVideoAd(V0_WatchVideoReward.VideoRewardType type)
    {
        Debug.Log("No video ad to show for " + type);
    }

    public static int GetDailyRewardNos(int day)
    {
        // Uses the current profile's ad config, or the defaults when no profile is loaded. Day 0
        // or below gives 0, days 1 to 4 give their own reward, and day 5 or any later day gives
        // the five-day reward, so day 7 gives FiveDayNosReward.
        ProfileV0.ConfigValues config = WizardManager.HasCurrent ? WizardManager.Current.Profile.AdConfigValues : ProfileV0.DefaultConfigValues;

        if (day <= 0)
            return 0;
        if (day == 1)
            return config.OneDayNosReward;
        if (day == 2)
            return config.TwoDayNosReward;
        if (day == 3)
            return config.ThreeDayNosReward;
        if (day == 4)
            return config.FourDayNosReward;
        return config.FiveDayNosReward;
    }

    public static void ShowAfterGiftInteractionAds()
    {
    }

    public static void ShowAfterSocialInteractionAds()
    {
    }

    public static void ShowAfterWatchingReplayAds()
    {
    }

    public static void ShowResultScreenAdsForWinning()
    {
    }

    public static void ShowResultScreenAdsForFailure()
    {
    }

    public static void ShowPauseScreenAds()
    {
    }

    public static void ShowMoreGames()
    {
    }
}
