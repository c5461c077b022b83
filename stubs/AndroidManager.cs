// Stand-in for the game's AndroidManager, its bridge to the app store's exit hooks (none here):
// the store offers no exit dialog, so the game shows its own.
using UnityEngine;

public static class AndroidManager
{
    public static bool IsSupportExit()
    {
        return false;
    }

    public static void OpenExitGame()
    {
    }

    public static void ApplicationExit()
    {
        Application.Quit();
    }
}
