using System;
using System.Runtime.InteropServices;

namespace CrusaderBlade.CBModule
{
    /// <summary>
    /// The program's native helper library, which hooks the strategy game and reads and writes its
    /// memory, and user32 for the strategy game's window.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("CBNative")]
        internal static extern void KillAllProcess(bool ck3, uint except);

        [DllImport("CBNative")]
        internal static extern bool CheckProcess();

        [DllImport("CBNative")]
        internal static extern ulong HookManager(uint pid);

        [DllImport("CBNative")]
        internal static extern ulong WriteReadMem(uint pid, ulong address, ulong value, bool write, int size);

        [DllImport("CBNative")]
        internal static extern ulong GetAllRegimentAdress(uint pid);

        [DllImport("CBNative")]
        internal static extern void SetRegimentChunkCount(uint pid, ulong chunk, uint count);

        [DllImport("CBNative")]
        internal static extern IntPtr GetCpuName();

        [DllImport("CBNative")]
        internal static extern int GetRamSize();

        [DllImport("user32.dll")]
        internal static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    }
}
