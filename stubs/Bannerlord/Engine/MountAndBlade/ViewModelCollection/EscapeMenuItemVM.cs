// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System;
using System.Runtime.CompilerServices;
using TaleWorlds.Library;
using TaleWorlds.Localization;

namespace TaleWorlds.MountAndBlade.ViewModelCollection
{
    /// <summary>
    /// One item of the pause menu: its text (the private _itemObj, read by the module) and the
    /// action it runs.
    /// </summary>
    public class EscapeMenuItemVM : ViewModel
    {
        private readonly TextObject _itemObj;
        private readonly Action _onExecute;

        public EscapeMenuItemVM(TextObject itemObj, Action onExecute)
        {
            _itemObj = itemObj;
            _onExecute = onExecute;
        }

        /// <summary>
        /// Patched by the module, so it must not be inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExecuteAction()
        {
            _onExecute();
        }
    }
}
