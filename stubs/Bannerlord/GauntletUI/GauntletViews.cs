// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade.GauntletUI,
// written from this project's callers; it is not the game.

using System.Runtime.CompilerServices;
using TaleWorlds.MountAndBlade.View;
using TaleWorlds.MountAndBlade.View.Missions;
using TaleWorlds.MountAndBlade.View.Screen;
using TaleWorlds.MountAndBlade.ViewModelCollection.Scoreboard;

namespace TaleWorlds.MountAndBlade.GauntletUI
{
    public class VideoPlaybackGauntletScreen : VideoPlaybackScreen
    {
    }

    /// <summary>
    /// The single-player pause menu of a mission. OnEscape closes it.
    /// </summary>
    public class GauntletMissionSingleplayerEscapeMenu : MissionEscapeMenuView
    {
        public bool IsOpen { get; set; }

        /// <summary>
        /// Called when the mission screen is set up. Patched by the module (a postfix), so it
        /// must not be inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnMissionScreenInitialize()
        {
        }

        public void OnEscape()
        {
            IsOpen = false;
        }
    }

    /// <summary>
    /// Shows the battle's scoreboard. The module finds it among a mission's behaviours by its
    /// full type name.
    /// </summary>
    public class MissionGauntletBattleScoreUI : MissionView
    {
        public SPScoreboardVM DataSource { get; set; } = new SPScoreboardVM();
    }
}
