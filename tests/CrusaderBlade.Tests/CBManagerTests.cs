using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CrusaderBlade.CBModule;
using CrusaderBlade.CBModule.CBTransfer;
using HarmonyLib;
using TaleWorlds.Core;
using TaleWorlds.Engine;
using TaleWorlds.Engine.Screens;
using TaleWorlds.MountAndBlade;
using Xunit;
using Patch = CrusaderBlade.CBModule.CBPatch.Patch;

namespace CrusaderBlade.Tests
{
    /// <summary>
    /// The switch between the strategy game, here a process named ck3.exe over the stand-in's
    /// memory, and the tactical game's battles.
    /// </summary>
    public class CBManagerTests
    {
        private static void WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition() && clock.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        private static bool Asked(string call)
        {
            lock (World.LauncherCalls)
            {
                return World.LauncherCalls.Contains(call);
            }
        }

        private static void Forget()
        {
            lock (World.LauncherCalls)
            {
                World.LauncherCalls.Clear();
            }
        }

        [Fact]
        public void The_module_connects_to_the_strategy_game_offers_its_battle_and_switches_between_the_games()
        {
            World.LayBattle();
            Starter.connectCK3 = true;
            Starter.maxBattleSize = 100;
            CBManager.valueTable = 0;
            AppDomain.CurrentDomain.SetData("ckHooked", false);
            string ck3 = Path.Combine(World.Root, "ck3.exe");
            Process.Start("cp", "/bin/sleep " + ck3).WaitForExit();
            Process game = Process.Start(ck3, "60");
            Forget();
            var loadingWindowManager = (ILoadingWindowManager)new LoadingWindowManager();

            try
            {
                // The custom game starts, then has loaded: the module connects and offers the
                // player's battle.
                Game custom = Game.Current;
                World.Tick(2);
                Assert.Equal(3, World.Status);
                Assert.NotSame(custom, Game.Current);
                loadingWindowManager.DisableLoadingWindow();
                Assert.Equal(4, World.Status);
                WaitFor(() => Asked("ShowBattleButton") && Asked("ShowSiegeButton"));
                Assert.True(Asked("CloseCBLoadingWindow"));
                Assert.Equal((uint)game.Id, CBManager.ckProcID);
                Assert.Equal(0x10000ul, CBManager.valueTable);
                Assert.True((bool)AppDomain.CurrentDomain.GetData("ckHooked"));

                // A fought battle is offered no more, but a button being moved stays shown.
                World.Put(World.BattleAdress + 0x1D0, 2);
                Forget();
                WaitFor(() => Asked("HideBattleButton") && Asked("HideSiegeButton"));
                AppDomain.CurrentDomain.SetData("status", 8);
                Forget();
                WaitFor(() => Asked("ShowBattleButton") && !Asked("HideBattleButton"));
                World.Put(World.BattleAdress + 0x1D0, 0);
                AppDomain.CurrentDomain.SetData("status", 4);

                // The game's tick waits while the player is in the strategy game, until the
                // battle button is clicked; the next tick starts the battle.
                var tick = new Thread(ScreenManager.Update);
                tick.Start();
                WaitFor(() => Patch.tickThread == tick && (tick.ThreadState & System.Threading.ThreadState.Suspended) != 0);
                AppDomain.CurrentDomain.SetData("status", 5);
                Assert.True(tick.Join(10000));
                Assert.Equal(6, World.Status);
                WaitFor(() => Harmony.GetPatchInfo(AccessTools.Method(typeof(ScreenManager), "Update"))?.Prefixes.Count == 1);
                ScreenManager.Update();
                Assert.Equal(4, World.Status);
                Assert.Contains(Mission.Current.SceneName, CKTerrainToMB.Forest);

                // The battle loads, then ends, and the player goes back to the strategy game.
                loadingWindowManager.DisableLoadingWindow();
                Assert.Equal(7, World.Status);
                Forget();
                loadingWindowManager.DisableLoadingWindow();
                Assert.Equal(4, World.Status);
                WaitFor(() => Asked("CloseCBLoadingWindow"));
            }
            finally
            {
                game.Kill();
            }

            // The strategy game has ended: so does the launcher.
            WaitFor(() => Asked("ShutdownApp"));
            Assert.True(Asked("CloseBattleButton") && Asked("CloseSiegeButton"));
        }
    }
}
