// Game Center / Google Play Games sign-in: never registered, the login prompt does nothing.
public static class GCManager2
{
    public static bool isRegistered
    {
        get { return false; }
    }

    public static void ShowLogin()
    {
    }
}
