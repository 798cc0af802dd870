using System;
using System.IO;
using System.Threading;
using CrusaderBlade.CBModule;
using Microsoft.Win32;
using Xunit;

namespace CrusaderBlade.Tests
{
    /// <summary>
    /// A session started as the launcher starts one: Starter in a domain of the game's folder.
    /// </summary>
    public class SessionTests
    {
        /// <summary>
        /// Reads the stand-in game's state inside the game's domain.
        /// </summary>
        public class GameProbe : MarshalByRefObject
        {
            public string Modules()
            {
                // The result stays null until the game has been started, which is what the polling
                // loop waits on.
                return ManagedStarter.Program.Args == null ? null : string.Join(" ", ManagedStarter.Program.Args);
            }
        }

        [Theory]
        [InlineData(true, "/singleplayer _MODULES_*Native*CustomBattle*_MODULES_")]
        [InlineData(false, "/singleplayer _MODULES_*Native*SandBoxCore*CustomBattle*Sandbox*StoryMode*_MODULES_")]
        public void Starting_a_session_writes_the_log_header_and_starts_the_game_with_the_selected_modules(bool launcherData, string modules)
        {
            string gameBin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/Bannerlord/Game/bin/Win64_Shipping_Client/");
            // The launcher's data file where SubModuleManager's path names it here: File.Exists
            // takes its backslashes as part of the name, XmlReader's file URI as separators.
            string configs = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Mount and Blade II Bannerlord\\Configs\\";
            string[] launcherDataFiles = { configs + "LauncherData.xml", configs.Replace('\\', '/') + "LauncherData.xml" };
            // Only the slash form needs its folder created, and the backslash form is a single
            // file name in the working folder.
            Directory.CreateDirectory(Path.GetDirectoryName(launcherDataFiles[1]));
            foreach (string file in launcherDataFiles)
            {
                // Each case first deletes both files, so that one case never sees the other's
                // file.
                File.Delete(file);
                if (launcherData)
                {
                    File.WriteAllText(file, "<UserData><SingleplayerData><ModDatas>"
                        + "<UserModData><Id>Native</Id><IsSelected>true</IsSelected></UserModData>"
                        + "<UserModData><Id>StoryMode</Id><IsSelected>false</IsSelected></UserModData>"
                        + "<UserModData><Id>CrusaderBlade</Id><IsSelected>true</IsSelected></UserModData>"
                        + "<UserModData><Id>CustomBattle</Id><IsSelected>true</IsSelected></UserModData>"
                        + "</ModDatas></SingleplayerData></UserData>");
                }
            }
            // The OS name that the log header reads, from Mono's registry, saved for the game's domain.
            using (RegistryKey windows = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                windows.SetValue("ProductName", "Test OS");
                windows.Flush();
            }
            // Each case gets its own folder, and log.txt is read back from it after the domain is
            // gone.
            string launcherFolder = Path.Combine(World.Root, "launcher" + launcherData);
            Directory.CreateDirectory(launcherFolder);
            Directory.SetCurrentDirectory(launcherFolder);

            AppDomain game = AppDomain.CreateDomain("Crusader Blade", null, new AppDomainSetup { ApplicationBase = gameBin });
            try
            {
                // These values must be set before Starter is created, because the code running in
                // the game's domain reads them from there.
                game.SetData("status", 1);
                game.SetData("ckHooked", false);
                var starter = (Starter)game.CreateInstanceFromAndUnwrap(typeof(Starter).Assembly.Location, typeof(Starter).FullName);
                // The 230 passed here is the value that sbOffset is expected to hold afterwards.
                starter.Main(World.Ck3Exe, gameBin + "Bannerlord.exe", "de", 500, true, 218, 230, false, false, 40, AppDomain.CurrentDomain);

                var probe = (GameProbe)game.CreateInstanceFromAndUnwrap(typeof(GameProbe).Assembly.Location, typeof(GameProbe).FullName);
                // Polling allows up to 500 × 20 ms, about ten seconds, for the game to start.
                for (int i = 0; i < 500 && probe.Modules() == null; i++)
                {
                    Thread.Sleep(20);
                }
                Assert.Equal(modules, probe.Modules());
                Assert.Equal(230, game.GetData("sbOffset"));
            }
            finally
            {
                // The domain is unloaded and the data files are removed even when an assertion
                // fails.
                AppDomain.Unload(game);
                Array.ForEach(launcherDataFiles, File.Delete);
            }

            string[] log = File.ReadAllLines(Path.Combine(launcherFolder, "log.txt"));
            Assert.EndsWith("] Crusader Blade Start", log[0]);
            // This line shows the product name written to the registry above.
            Assert.EndsWith("] OS: Test OS", log[1]);
            // Any non-blank CPU name passes.
            Assert.Matches(@"\] CPU: \S", log[2]);
        }
    }
}
