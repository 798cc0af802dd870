using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CrusaderBlade.CBModule.CBPatch;

namespace CrusaderBlade.CBModule
{
    /// <summary>
    /// Connects the battle game's domain to the strategy game's process and switches the player
    /// between the two games, by the "status" slot of this domain.
    /// </summary>
    internal static class CBManager
    {
        internal static uint ckProcID;
        internal static ulong valueTable;

        /// <summary>
        /// The id of a running process of that name, for example "ck3.exe", or 0 when none runs.
        /// </summary>
        internal static uint GetProcessId(string name)
        {
            Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(name));
            return processes.Length == 0 ? 0 : (uint)processes[0].Id;
        }

        /// <summary>
        /// Starts or connects to the strategy game, then watches it until it ends: at status 4 the
        /// battle and siege buttons show while a battle of the player's is pending, and a click on
        /// one (5 or 10) lets the suspended tick start that battle (6) or siege (11).
        /// </summary>
        internal static void Start()
        {
            if (!Starter.connectCK3)
            {
                if (Starter.useSteamCkLauncher)
                {
                    Process.Start("steam://rungameid/1158310");
                }
                else
                {
                    Process.Start(new ProcessStartInfo(Starter.ck3ExePath) { WorkingDirectory = Path.GetDirectoryName(Starter.ck3ExePath) });
                }
            }

            while ((ckProcID = GetProcessId("ck3.exe")) == 0)
            {
                Thread.Sleep(100);
            }
            if (!(bool)AppDomain.CurrentDomain.GetData("ckHooked"))
            {
                valueTable = NativeMethods.HookManager(ckProcID);
                AppDomain.CurrentDomain.SetData("ckHooked", true);
            }
            Log.WriteLogFile("CK3 connected", "");
            Starter.mainDomain.DoCallBack(Bridge.CloseCBLoadingWindow);

            while (GetProcessId("ck3.exe") != 0)
            {
                int status = (int)AppDomain.CurrentDomain.GetData("status");
                switch (status)
                {
                    case 4:
                        ulong combatTable = NativeMethods.WriteReadMem(ckProcID, valueTable + (ulong)MainWindow.VT.combatTable, 0, false, 8);
                        ulong playerAdress = NativeMethods.WriteReadMem(ckProcID, valueTable + (ulong)MainWindow.VT.ggChar, 0, false, 8);
                        ulong playerId = NativeMethods.WriteReadMem(ckProcID, playerAdress + (ulong)MainWindow.CH.id, 0, false, 4);
                        if (combatTable != 0
                            && NativeMethods.WriteReadMem(ckProcID, combatTable + (ulong)MainWindow.BT.phase, 0, false, 4) != 2
                            && (playerId == NativeMethods.WriteReadMem(ckProcID, combatTable + (ulong)MainWindow.BT.attackKing, 0, false, 4)
                                || playerId == NativeMethods.WriteReadMem(ckProcID, combatTable + (ulong)MainWindow.BT.defendKing, 0, false, 4)))
                        {
                            Starter.mainDomain.DoCallBack(Bridge.ShowBattleButton);
                            Starter.mainDomain.DoCallBack(Bridge.ShowSiegeButton);
                        }
                        else
                        {
                            Starter.mainDomain.DoCallBack(Bridge.HideBattleButton);
                            Starter.mainDomain.DoCallBack(Bridge.HideSiegeButton);
                        }
                        break;
                    case 5:
                    case 10:
                        Starter.mainDomain.DoCallBack(Bridge.HideBattleButton);
                        Starter.mainDomain.DoCallBack(Bridge.HideSiegeButton);
                        AppDomain.CurrentDomain.SetData("status", status == 5 ? 6 : 11);
                    #pragma warning disable CS0612, CS0618 // The type or member has been marked as obsolete
                        Patch.tickThread.Resume();
                    #pragma warning restore CS0612, CS0618 // The type or member has been marked as obsolete
                        // The resumed tick unpatches itself; the next patched tick starts the battle.
                        Thread.Sleep(100);
                        Patch.PatchTick();
                        break;
                    case 8:
                        Starter.mainDomain.DoCallBack(Bridge.ShowBattleButton);
                        break;
                    case 9:
                        Starter.mainDomain.DoCallBack(Bridge.ShowSiegeButton);
                        break;
                }
                Thread.Sleep(100);
            }

            Log.WriteLogFile("CK3 closed", "");
            Starter.mainDomain.DoCallBack(Bridge.CloseBattleButton);
            Starter.mainDomain.DoCallBack(Bridge.CloseSiegeButton);
            Starter.mainDomain.DoCallBack(Bridge.ShutdownApp);
        }

        /// <summary>
        /// Shows or hides the strategy game's main window; nothing when it has none.
        /// </summary>
        internal static void ShowGameWindow(bool show)
        {
            IntPtr window = Process.GetProcessById((int)ckProcID).MainWindowHandle;
            if (window != IntPtr.Zero)
            {
                // 5 is SW_SHOW, 0 is SW_HIDE.
                NativeMethods.ShowWindow(window, show ? 5 : 0);
            }
        }

        /// <summary>
        /// After a battle, brings the strategy game back and closes the loading window that the end
        /// of the battle opened.
        /// </summary>
        internal static void SwitchToCk()
        {
            ShowGameWindow(true);
            Starter.mainDomain.DoCallBack(Bridge.CloseCBLoadingWindow);
        }
    }
}
