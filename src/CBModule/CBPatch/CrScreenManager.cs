/*
 * Acts on the shared "status" value on each update. Status 2 starts a custom game and moves to 3,
 * while 6 and 11 start a battle or a siege and move to 4. At status 4, the calling thread is
 * recorded in Patch.tickThread and suspended. Each handled case then removes the tick patch, and
 * other values do nothing.
 */
using System;
using System.Threading;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.CustomBattle;

namespace CrusaderBlade.CBModule.CBPatch
{
    internal class CrScreenManager
    {
        internal static void CrUpdate()
        {
            switch ((int)AppDomain.CurrentDomain.GetData("status"))
            {
                case 4:
                #pragma warning disable CS0612, CS0618 // The type or member has been marked as obsolete
                    Patch.tickThread = Thread.CurrentThread;
                    // The thread stops here until another thread resumes it; only after that does
                    // UnpatchTick run.
                    Thread.CurrentThread.Suspend();
                #pragma warning restore CS0612, CS0618 // The type or member has been marked as obsolete
                    Patch.UnpatchTick();
                    break;               
                case 2:
                    // Status 3 is the value that CrLoadingWindowManager.CrDisableLoadingWindow
                    // next moves to 4.
                    AppDomain.CurrentDomain.SetData("status", 3);
                    Log.WriteLogFile("Loading Crusader Blade module", "");
                    MBGameManager.StartNewGame(new CustomGameManager());
                    Patch.UnpatchTick();
                    break;
                case 6:
                    // Status 4 lets CrLoadingWindowManager.CrDisableLoadingWindow move to 7 once
                    // the battle has loaded.
                    AppDomain.CurrentDomain.SetData("status", 4);
                    Log.WriteLogFile("Loading battle", "");
                    CBMissonManager.CBMissonManagerStart();
                    Patch.UnpatchTick();
                    break;
                case 11:
                    AppDomain.CurrentDomain.SetData("status", 4);
                    Log.WriteLogFile("Loading siege", "");
                    CBMissonManager.CBSiegeManagerStart();
                    Patch.UnpatchTick();
                    break;
            }
        }
    }
}
