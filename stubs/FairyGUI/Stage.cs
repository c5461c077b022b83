// Stand-in for FairyGUI (no Unity here): an object tree with the members the game's scripts call;
// nothing is drawn. This file holds the one reset of the stand-in's singletons.
namespace FairyGUI
{
    /// <summary>
    /// FairyGUI's stage. Here it only drops the singletons (GRoot.inst, Timers.inst, the loaded
    /// packages and the running tweens) so that the next access makes fresh ones.
    /// </summary>
    public static class Stage
    {
        internal static void Reset()
        {
            GRoot.Reset();
            Timers.Reset();
            UIPackage.Reset();
            TweenManager.Reset();
        }
    }
}
