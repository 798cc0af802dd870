// Stand-in for the tactical game (Bannerlord)'s executable, whose assembly is ManagedStarter,
// written from this project's callers; it is not the game.

using System.Threading;
using TaleWorlds.Engine.Screens;
using TaleWorlds.MountAndBlade;

namespace ManagedStarter
{
    /// <summary>
    /// The game. Main keeps the module list it was given, creates Module.CurrentModule and
    /// initializes it, then ticks the screens about every 16 ms until the process ends.
    /// </summary>
    public static class Program
    {
        public static string[] Args { get; private set; }

        public static void Main(string[] args)
        {
            Args = args;
            Module.CurrentModule = new Module();
            Module.CurrentModule.Initialize();
            while (true)
            {
                ScreenManager.Update();
                Thread.Sleep(16);
            }
        }
    }

    /// <summary>
    /// Asks for the dedicated graphics card; the module creates one before starting the game.
    /// </summary>
    public class NvOptimusEnablementExporter
    {
    }
}
