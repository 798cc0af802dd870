// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using TaleWorlds.ObjectSystem;

namespace TaleWorlds.Core
{
    /// <summary>
    /// The running game; MBGameManager.StartNewGame makes a new one current.
    /// </summary>
    public class Game
    {
        public static Game Current { get; internal set; }

        public MBObjectManager ObjectManager { get; } = new MBObjectManager();

        public BasicCharacterObject PlayerTroop { get; set; }
    }
}
