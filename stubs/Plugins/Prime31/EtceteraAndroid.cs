// Stand-in of Prime31 Etcetera for Android (EtceteraAndroid): no dialogs or composers; notifications get an id and never show.
public static class EtceteraAndroid
{
    static int s_LastNotificationId;

    public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore = false)
    {
    }

    public static void askForReviewNow(string title, string message, bool isAmazonAppStore = false)
    {
    }

    public static void resetAskForReview()
    {
    }

    public static bool isSMSComposerAvailable()
    {
        // Always false in this stub; the real plugin asks the device whether it can send SMS.
        return false;
    }

    public static void showSMSComposer(string body)
    {
    }

    public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
    {
    }

    public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode = -1)
    {
        s_LastNotificationId++;
        return s_LastNotificationId;
    }

    public static void cancelNotification(int notificationId)
    {
    }
}
