// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System.Runtime.CompilerServices;

namespace TaleWorlds.MountAndBlade
{
    /// <summary>
    /// The game's module set; the game creates CurrentModule and calls Initialize once at start.
    /// </summary>
    public class Module
    {
        public static Module CurrentModule { get; set; }

        /// <summary>
        /// Patched by the module (a postfix), so it must not be inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
        }
    }
}
