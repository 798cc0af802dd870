/*
 * Hooks the custom battle menu: CrSetActiveState keeps the latest non-null menu view model for
 * CBMissonManager, and CrExecuteStart starts the field-battle path with the default map list and
 * returns false.
 */
using TaleWorlds.MountAndBlade.CustomBattle;
using TaleWorlds.MountAndBlade.ViewModelCollection;

namespace CrusaderBlade.CBModule.CBPatch
{
    static class CrCustomBattleMenuVM
    {
        #region Patch
        static internal void CrSetActiveState(CustomBattleMenuVM __instance)
        {
            if (__instance != null)
            {
                CBMissonManager.customBattleMenuVM = __instance;
            }
        }
        #endregion Patch

        #region Method
        static internal bool CrExecuteStart()
        {
            CBMissonManager.CBMissonManagerStart();
            return false;
        }
        #endregion Method
    }
}
