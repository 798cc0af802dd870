/*
 * Moves the shared "status" value kept in the current AppDomain's data to its next stage on each
 * call, logs the change and starts that stage's work. Status 1 becomes 2 and opens the loading
 * window in the main domain. Status 3 becomes 4 and starts CBManager.Start on a background thread.
 * Status 4 becomes 7 and hides the game window. Status 7 returns to 4 and starts
 * CBManager.SwitchToCk.
 */
using System;
using System.Threading;

namespace CrusaderBlade.CBModule.CBPatch
{
    internal static class CrLoadingWindowManager
    {
        internal static void CrDisableLoadingWindow()
        {
            // Any status other than 1, 3, 4 or 7 leaves the value and everything else unchanged.
            switch ((int)AppDomain.CurrentDomain.GetData("status"))
            {
                case 1:
                    AppDomain.CurrentDomain.SetData("status", 2);
                    Log.WriteLogFile("Bannerlord loaded successfully", "");
                    Starter.mainDomain.DoCallBack(Bridge.OpenCBLoadingWindow);
                    break;
                case 3:
                    AppDomain.CurrentDomain.SetData("status", 4);
                    Log.WriteLogFile("Crusader Blade module loaded successfully", "");
                    new Thread(CBManager.Start) { IsBackground = true }.Start();
                    // Patch.PatchTick here is matched by the Patch.UnpatchTick calls in
                    // CrScreenManager.CrUpdate, which acts on the status set just above.
                    Patch.PatchTick();
                    break;
                case 4:
					AppDomain.CurrentDomain.SetData("status", 7);
					Log.WriteLogFile("Bannerlord battle loaded successfully", "");
					Thread.Sleep(500);
                    CBManager.ShowGameWindow(false);
					break;
				case 7:
					AppDomain.CurrentDomain.SetData("status", 4);
					Log.WriteLogFile("Bannerlord battle has been successfully completed", "");
					new Thread(CBManager.SwitchToCk) { IsBackground = true }.Start();
					Patch.PatchTick();
					break;
            }
        }
    }
}
