// Stand-in of the Pushwoosh push notifications plugin for Android (PushNotificationsAndroid): no device registration, so no push token.
public static class PushNotificationsAndroid
{
    public static string getPushToken()
    {
        return null;
    }
}
