/*
 * Reads an escape menu item's label text through its private _itemObj and Value fields and, for
 * the exit-to-main-menu item, closes the menu and quits through the stored scoreboard instead.
 */
using System.Reflection;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.View.Missions;
using TaleWorlds.MountAndBlade.ViewModelCollection;

namespace CrusaderBlade.CBModule.CBPatch
{
    class CrEscapeMenuItemVM
    {
        #region Patch
        static internal bool CrExecuteAction(EscapeMenuItemVM __instance)
        {
            TextObject _itemObj = (TextObject) __instance.GetType().GetField("_itemObj", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(__instance);
            string text = (string) _itemObj.GetType().GetField("Value", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_itemObj);

            // Needs both references stored by the escape-menu and scoreboard hooks; any other
            // label returns true untouched.
            if (text.Contains("Exit to Main Menu"))
            {
                Patch.currentGMSEscMenu.OnEscape();

                Patch.currentCBScoreboardRef.ExecuteQuitAction();
                return false;
            }
            return true;
        }
        #endregion Patch
    }
}
