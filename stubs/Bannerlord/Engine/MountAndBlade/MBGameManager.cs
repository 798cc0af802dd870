// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using TaleWorlds.Core;

namespace TaleWorlds.MountAndBlade
{
    /// <summary>
    /// Starts a game of a kind; StartNewGame makes a new Game current.
    /// </summary>
    public abstract class MBGameManager
    {
        public static void StartNewGame(MBGameManager gameManager)
        {
            Game.Current = new Game();
        }
    }

    public static class BannerlordConfig
    {
        public static int BattleSize { get; set; }
    }
}
