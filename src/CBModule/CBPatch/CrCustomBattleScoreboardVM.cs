/*
 * Keeps the scoreboard view model in Patch.currentCBScoreboardRef, where CrExecuteAction uses it
 * to quit the battle.
 */
using TaleWorlds.MountAndBlade.ViewModelCollection;

namespace CrusaderBlade.CBModule.CBPatch
{
    class CrCustomBattleScoreboardVM
    {
        #region Patch
        static internal void CrInitialize(CustomBattleScoreboardVM __instance)
        {
            Patch.currentCBScoreboardRef = __instance;
        }
        #endregion Patch
    }
}
