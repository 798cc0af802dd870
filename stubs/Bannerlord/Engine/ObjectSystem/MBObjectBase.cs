// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

namespace TaleWorlds.ObjectSystem
{
    /// <summary>
    /// An object of the game data, known by its string id.
    /// </summary>
    public abstract class MBObjectBase
    {
        public string StringId { get; set; }
    }
}
