// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System.Threading;
using TaleWorlds.Engine.Screens;

namespace TaleWorlds.MountAndBlade.Launcher
{
    /// <summary>
    /// The game's launcher. It starts the game as ManagedStarter.Program does: it creates
    /// Module.CurrentModule, initializes it and then ticks the screens about every 16 ms until
    /// the process ends.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Module.CurrentModule = new Module();
            Module.CurrentModule.Initialize();
            while (true)
            {
                ScreenManager.Update();
                Thread.Sleep(16);
            }
        }
    }
}
