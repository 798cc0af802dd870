// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade.CustomBattle,
// written from this project's callers; it is not the game.

using System.Runtime.CompilerServices;
using TaleWorlds.Library;

namespace TaleWorlds.MountAndBlade.ViewModelCollection
{
    /// <summary>
    /// The custom battle's scoreboard; its quit action ends the current mission.
    /// </summary>
    public class CustomBattleScoreboardVM : ViewModel
    {
        /// <summary>
        /// Patched by the module (a postfix), so it must not be inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
        }

        public void ExecuteQuitAction()
        {
            Mission.Current.EndMission();
        }
    }
}
