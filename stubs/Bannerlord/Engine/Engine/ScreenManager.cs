// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System.Runtime.CompilerServices;

namespace TaleWorlds.Engine.Screens
{
    /// <summary>
    /// The game loop calls Update once a frame.
    /// </summary>
    public static class ScreenManager
    {
        /// <summary>
        /// Patched by the module (a prefix), so it must not be inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Update()
        {
        }
    }
}
