/*
 * Starts the game from an object other application domains can call, since it is a
 * MarshalByRefObject, and reports back to mainDomain, the domain passed in. The static constructor
 * hooks assembly resolution; Main copies the launch settings into static fields and domain data,
 * writes the log header and starts a background thread. That thread runs either the game launcher
 * or the game's starter with a module list, and when that call returns it asks mainDomain to shut
 * the application down through Bridge.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using TaleWorlds.MountAndBlade.Launcher;
using ManagedStarter;
using HarmonyLib;
using CrusaderBlade.CBModule.CBPatch;
using Patch = CrusaderBlade.CBModule.CBPatch.Patch;

namespace CrusaderBlade.CBModule
{
    internal class Starter : MarshalByRefObject
    {
        public static string ck3ExePath;
        public static string mbExePath;
        public static string language;
        public static int maxBattleSize;
        public static bool connectCK3;
        public static AppDomain mainDomain;
        public static int bbOffset;
        public static int sbOffset;
        public static bool useSteamCkLauncher;
        public static bool useMbLauncher;
        public static int dyingChance;

        static Starter()
        {
            // Registered before any member runs, so later loads of the listed assemblies can be
            // answered.
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        /// <summary>
        /// Matches by substring of the requested name and loads from relative paths, which resolve
        /// against the current directory; Main sets that directory to the domain's base before the
        /// game thread starts. Unmatched names return null, so the load fails as it normally would.
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs res)
        {
            if (res.Name.Contains("ManagedStarter"))
            {
                return Assembly.LoadFrom("Bannerlord.exe");
            }
            else if (res.Name.Contains("TaleWorlds.MountAndBlade.View"))
            {
                return Assembly.LoadFrom(@"../../Modules\Native\bin\Win64_Shipping_Client\TaleWorlds.MountAndBlade.View.dll");
            }
            else if (res.Name.Contains("TaleWorlds.MountAndBlade.GauntletUI"))
            {
                return Assembly.LoadFrom(@"../../Modules\Native\bin\Win64_Shipping_Client\TaleWorlds.MountAndBlade.GauntletUI.dll");
            }
            else if (res.Name.Contains("TaleWorlds.MountAndBlade.CustomBattle"))
            {
                return Assembly.LoadFrom(@"../../Modules\CustomBattle\bin\Win64_Shipping_Client\TaleWorlds.MountAndBlade.CustomBattle.dll");
            }
            return null;
        }

        public void Main(string ck3ExePath, string mbExePath, string language, int maxBattleSize, bool connectCK3, int bbOffset, int sbOffset, bool useSteamCkLauncher, bool useMbLauncher, int dyingChance, AppDomain mainDomain)
        {
            Starter.ck3ExePath = ck3ExePath;
            Starter.mbExePath = mbExePath;
            Starter.language = language;
            Starter.maxBattleSize = maxBattleSize;
            Starter.connectCK3 = connectCK3;
            Starter.mainDomain = mainDomain;
            Starter.bbOffset = bbOffset;
            Starter.sbOffset = sbOffset;
            Starter.useSteamCkLauncher = useSteamCkLauncher;
            Starter.useMbLauncher = useMbLauncher;
            Starter.dyingChance = dyingChance;

            AppDomain.CurrentDomain.SetData("bbOffset", bbOffset);
            AppDomain.CurrentDomain.SetData("sbOffset", sbOffset);

            // Runs before the current directory changes below, so its relative log.txt lands in
            // whatever directory was current on entry.
            Log.CreateLogFile(ck3ExePath, mbExePath, language, maxBattleSize);
            if (connectCK3)
            {
                Log.WriteLogFile("Connect to CK3", "");
            }
            else
            {
                Log.WriteLogFile("New CK3 Process", "");
            }

            if (useSteamCkLauncher)
            {
                Log.WriteLogFile("Use CK Steam Launcher", "");
            }

            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            // A background thread does not keep the process alive, and Main returns at once while
            // the game runs on it.
            Thread startThread = new Thread(new ThreadStart(OnCrusaderBlade)) { IsBackground = true };
            startThread.Start();
        }

        private void OnCrusaderBlade()
        {
            Log.WriteLogFile("Current Domain Name: " + AppDomain.CurrentDomain.FriendlyName, "");
            Log.WriteLogFile("Current Domain Directory: " + AppDomain.CurrentDomain.BaseDirectory, "");
            Log.WriteLogFile("Current App Directory: " + AppDomain.CurrentDomain.BaseDirectory, "");

            Patch patch = new Patch();

            NvOptimusEnablementExporter unused = new NvOptimusEnablementExporter();

            if (useMbLauncher)
            {
                // Found by name through AccessTools and invoked statically with an empty argument
                // array.
                AccessTools.Method(typeof(TaleWorlds.MountAndBlade.Launcher.Program), "Main", null, null).Invoke(typeof(TaleWorlds.MountAndBlade.Launcher.Program), new object[]
                                    {
                    new string[] {}
                        });
            }
            else
            {
                SubModuleManager subModuleManager = new SubModuleManager();

                string args = subModuleManager.subModuleString;
                // Empty only when the launcher file is missing or unreadable; the fallback uses
                // the same "/singleplayer _MODULES_*...*_MODULES_" layout that SubModuleManager
                // builds.
                if (string.IsNullOrEmpty(args))
                {
                    Log.WriteLogFile("The list of submodules is empty", "");

                    args = "/singleplayer _MODULES_*Native*SandBoxCore*CustomBattle*Sandbox*StoryMode*_MODULES_";
                }
                else
                {
                    Log.WriteLogFile("The list of submodules was successfully received", "");
                }

                ManagedStarter.Program.Main(new string[]
                {
                    args
                });
            }

            try
            {
                // Reached when the game's entry point returns; any exception from the cross-domain
                // shutdown call is discarded.
                mainDomain.DoCallBack(Bridge.ShutdownApp);
            }
            catch (Exception)
            {
            }
        }
    }
}
