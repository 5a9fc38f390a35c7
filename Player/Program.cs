using System.Diagnostics;
using System.Threading;
using UnityEngine;

// Unity's part of the start: the first scene, LoginScene, holds the game's Manager (the "manager" prefab:
// Manager and InGameLog) and the WizardManager with the "TutorialManager" prefab under it; then frames run, 60 a
// second as on the device, until the game quits or the count given on the command line is reached (none: until the
// game quits). The log is printed.
public static class Program
{
    public static void LoadFirstScene()
    {
        PlayerLoop.SetLevel("LoginScene");
        GameObject manager = (GameObject)Object.Instantiate(Resources.Load("manager"));
        manager.name = "Manager";
        GameObject wizard = new GameObject("WizardManager");
        wizard.AddComponent<WizardManager>();
        GameObject tutorial = (GameObject)Object.Instantiate(Resources.Load("TutorialManager"));
        tutorial.name = "TutorialManager";
        tutorial.transform.parent = wizard.transform;
    }

    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
        LoadFirstScene();
        Stopwatch clock = Stopwatch.StartNew();
        string level = Application.loadedLevelName;
        for (int frame = 1; frame <= frames && !PlayerLoop.HasQuit; frame++)
        {
            PlayerLoop.Step();
            if (Application.loadedLevelName != level)
            {
                level = Application.loadedLevelName;
                System.Console.WriteLine("Loaded level " + level);
            }
            long wait = frame * 1000L / 60 - clock.ElapsedMilliseconds;
            if (wait > 0) Thread.Sleep((int)wait);
        }
        Application.Quit();
        return 0;
    }
}
