using System;
using UnityEngine;

public static class Config
{
    #region Game server
    public const string DefaultProfileServerUrl = "http://127.0.0.1:5080";

    static string profileServerUrl;

    // the game server; GAME_SERVER_URL in the environment, set again by the server selection screen
    public static string ProfileServerUrl
    {
        get
        {
            if (string.IsNullOrEmpty(profileServerUrl))
            {
                profileServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                if (string.IsNullOrEmpty(profileServerUrl))
                    profileServerUrl = DefaultProfileServerUrl;
            }
            return profileServerUrl;
        }
        set
        {
            profileServerUrl = value;
        }
    }

    public static string CrashServerFileUrl
    {
        get { return ProfileServerUrl + "/Api/CrashReport"; }
    }
    #endregion

    #region Ad server
    public const string DefaultAdServerUrl = "http://adserver.example/";

    // the ad boards' image server, ending with '/'; AD_SERVER_URL in the environment
    public static string AdServerUrl
    {
        get
        {
            string url = Environment.GetEnvironmentVariable("AD_SERVER_URL");
            return string.IsNullOrEmpty(url) ? DefaultAdServerUrl : url;
        }
    }
    #endregion

    #region Player
    // this device's id, made once and kept in the PlayerPrefs (Wizard.ZeroDB keeps it)
    public static string InstanceID
    {
        get
        {
            string id = PlayerPrefs.GetString("InstanceID");
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString();
                PlayerPrefs.SetString("InstanceID", id);
                PlayerPrefs.Save();
            }
            return id;
        }
    }

    // the signed in player's id (Game Center / Play Games); nobody is signed in, so the device's id
    public static string PlayerID
    {
        get { return InstanceID; }
    }

    public static readonly bool IsDebugMode = false;
    #endregion

    #region Economy
    // minutes of waiting one gold buys (instant delivery), also how long a rented car or driver is kept
    public const int GoldForDeliveryInMin = 10;
    #endregion

    #region Texts and links passed on to outside services
    public const string AppName = "Cones";

    public const string RateUsText = "If you enjoy playing " + AppName + ", please take a moment to rate it. Thanks for your support!";
    public const string SMSText = "Come and race with me in " + AppName + "!";
    public const string EmailText = "I'm collecting cones and beating garage bosses in " + AppName + ". Come and race with me!";

    public const string FBLikeUrl = "https://www.facebook.com/";
    public const string TwitterFollowUrl = "https://twitter.com/";
    public const string YouTubeUrl = "https://www.youtube.com/";

    public static string FBGameUrl { get { return ProfileServerUrl + "/"; } }
    public static string OwnedBadges { get { return ProfileServerUrl + "/images/badges/"; } }
    public static string CarFBImage { get { return ProfileServerUrl + "/images/cars/"; } }
    public static string DefeatedGarageBossFBImage { get { return ProfileServerUrl + "/images/garage_boss/"; } }
    public static string DefeatedHoodBossFBImage { get { return ProfileServerUrl + "/images/hood_boss/"; } }
    public static string SponsorFBImage { get { return ProfileServerUrl + "/images/sponsor.png"; } }
    public static string MysteryFBImage { get { return ProfileServerUrl + "/images/mystery.png"; } }
    public static string GiftNos { get { return ProfileServerUrl + "/images/gift_nos.png"; } }
    #endregion
}
