/*
 * Applies the module patches once, skipping the call when Patch.isPatched is already set.
 */
using TaleWorlds.MountAndBlade;

namespace CrusaderBlade.CBModule.CBPatch
{
    internal static class CrModule
    {
        internal static void CrInitialize()
        {
            if (Patch.isPatched) return;
            Patch.PatchModules();
        }
    }
}
