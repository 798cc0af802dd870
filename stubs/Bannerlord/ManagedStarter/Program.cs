// Stand-in for the tactical game (Bannerlord)'s executable, whose assembly is ManagedStarter,
// written from this project's callers; it is not the game.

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
            // The game runs the same way whether its launcher or this starts it.
            TaleWorlds.MountAndBlade.Launcher.Program.Main(args);
        }
    }

    /// <summary>
    /// Asks for the dedicated graphics card; the module creates one before starting the game.
    /// </summary>
    public class NvOptimusEnablementExporter
    {
    }
}
