// Stand-in of the Everyplay SDK (game video recording and sharing): not supported here; nothing records, nothing is shared.
public static class Everyplay
{
    public static bool IsSupported()
    {
        return false;
    }

    public static bool IsRecordingSupported()
    {
        return false;
    }

    public static bool IsRecording()
    {
        return false;
    }

    public static bool IsPaused()
    {
        return false;
    }

    public static void StartRecording()
    {
    }

    public static void StopRecording()
    {
    }

    public static void PauseRecording()
    {
    }

    public static void ResumeRecording()
    {
    }

    public static void ShowSharingModal()
    {
    }
}
