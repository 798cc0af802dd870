/*
 * Keeps the single-player escape menu in Patch.currentGMSEscMenu so CrExecuteAction can close it
 * before quitting.
 */
using TaleWorlds.MountAndBlade.GauntletUI;

namespace CrusaderBlade.CBModule.CBPatch
{
    class CrGauntletMissionSingleplayerEscapeMenu
    {
        #region Patch
        static internal void CrOnMissionScreenInitialize(GauntletMissionSingleplayerEscapeMenu __instance)
        {
            Patch.currentGMSEscMenu = __instance;
        }
        #endregion Patch
    }
}
