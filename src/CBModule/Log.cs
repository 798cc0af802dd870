/*
 * Writes the diagnostic log. CreateLogFile starts a new log.txt with a header of system details
 * and the launch settings, and WriteLogFile appends one line at a time. Each line starts with a
 * UTC timestamp in invariant-culture format, and both methods discard any exception, so logging
 * cannot stop the caller.
 */
using System;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;

namespace CrusaderBlade.CBModule
{
    static public class Log
    {
        /// <summary>
        /// Opens and closes the file on each call, appending with the default encoding.
        /// </summary>
        internal static void WriteLogFile(string logString, string directory = "")
        {
            if (directory == "")
            {
                directory = Starter.mainDomain.BaseDirectory;
            }
            try
            {
                // Path.GetDirectoryName drops the last path segment, so a directory ending in a
                // separator, such as C:\x\, writes to C:\x\log.txt, while C:\x writes to
                // C:\log.txt.
                using (StreamWriter writer = new StreamWriter(Path.Combine(Path.GetDirectoryName(directory), "log.txt"), true, Encoding.Default))
                {
                    writer.WriteLine("[" + DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture) + "] " + logString);
                }
            }
            catch
            {
            }
        }

        internal static void CreateLogFile(string ck3ExePath, string mbExePath, string language, int maxBattleSize)
        {
            try
            {
                string cpu = Marshal.PtrToStringAnsi(NativeMethods.GetCpuName());
                // Registry.GetValue returns null when the key is missing, and ToString then throws
                // before the file is opened, so no header is written at all.
                string os = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", "").ToString();
                int ram = NativeMethods.GetRamSize();

                // A relative path, resolved against the current directory at call time; false
                // truncates any earlier log.
                using (StreamWriter writer = new StreamWriter("log.txt", false, Encoding.Default))
                {
                    writer.WriteLine("[" + DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture) + "] Crusader Blade Start");
                    writer.WriteLine("[" + DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture) + "] OS: " + os);
                    writer.WriteLine("[" + DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture) + "] CPU: " + cpu);

                    using (ManagementObjectSearcher objvide = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController"))
                    using (ManagementObjectCollection videos = objvide.Get())
                    foreach (ManagementObject obj in videos)
                    {
                        // Only controllers reporting both a pixel depth and a horizontal
                        // resolution are listed; each is disposed after its check.
                        if (obj["CurrentBitsPerPixel"] != null && obj["CurrentHorizontalResolution"] != null)
                        {
                            writer.WriteLine("[" + DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture) + "] GPU: " + obj["Name"].ToString());
                        }
                        obj.Dispose();
                    }

                    writer.WriteLine("[" + DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture) + "] RAM: " + ram.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteLine("[" + DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture) + "] CK3 Path: " + ck3ExePath);
                    writer.WriteLine("[" + DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture) + "] MB2 Path: " + mbExePath);
                    writer.WriteLine("[" + DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture) + "] Language: " + language);
                    writer.WriteLine("[" + DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture) + "] Maximum Battle Size: " + maxBattleSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            catch
            {
            }
        }
    }
}
