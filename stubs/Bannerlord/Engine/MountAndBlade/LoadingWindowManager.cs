// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System.Runtime.CompilerServices;
using TaleWorlds.Engine;

namespace TaleWorlds.MountAndBlade
{
    public class LoadingWindowManager : ILoadingWindowManager
    {
        /// <summary>
        /// An explicit implementation, so its method name is
        /// "TaleWorlds.Engine.ILoadingWindowManager.DisableLoadingWindow", the name the module
        /// patches it by (a postfix).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ILoadingWindowManager.DisableLoadingWindow()
        {
        }
    }
}
