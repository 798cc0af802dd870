// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade.View, written
// from this project's callers; it is not the game.

namespace TaleWorlds.MountAndBlade.View
{
    /// <summary>
    /// A mission behaviour that shows something on the mission screen.
    /// </summary>
    public abstract class MissionView : MissionBehavior
    {
    }
}

namespace TaleWorlds.MountAndBlade.View.Missions
{
    /// <summary>
    /// The mission's pause menu.
    /// </summary>
    public abstract class MissionEscapeMenuView : MissionView
    {
    }
}
