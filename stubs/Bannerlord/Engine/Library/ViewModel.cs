// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

namespace TaleWorlds.Library
{
    /// <summary>
    /// Base of the menu and scoreboard view models.
    /// </summary>
    public abstract class ViewModel
    {
    }
}
