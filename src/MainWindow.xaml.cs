/*
 * Runs the launcher window. The constructor loads Config.ini into the controls and the static
 * fields. Closing the window or starting a game writes the settings back through PrepareConfigFile
 * and SaveConfigFile. Play checks both executable paths and NativeMethods.CheckProcess, then
 * either shows a dialog or calls StartGame. StartGame builds a separate AppDomain rooted in the
 * Bannerlord folder, seeds it with data, creates a Starter inside it, opens the battle and siege
 * button windows, hands every setting to Starter.Main and closes this window. The static window
 * references and paths are shared, so the show, hide and close helpers always reach the windows
 * StartGame opened.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Windows;
using MaterialDesignColors;
using System.Diagnostics;
using MaterialDesignThemes.Wpf;
using System.Windows.Input;
using System.Windows.Media;
using System.Globalization;
using CrusaderBlade.CBModule;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows.Navigation;
using System.Management;
using System.Windows.Annotations;

namespace CrusaderBlade
{
    public partial class MainWindow : Window
    {
        internal enum VT : ulong
        {
            ggChar = 0x0000000UL,
            combatTable = 0x0000008UL,
            attackGeneralChar = 0x0000010UL,
            defendGeneralChar = 0x0000018UL,
            windowCounter = 0x0000020UL,
            battleID = 0x0000028UL,
            charTableAddr = 0x0000030UL,

        }
        internal enum BT : ulong
        {
            attackKing = 0x0000B0UL,
            defendKing = 0x0000180UL,
            phase = 0x00001D0UL,
        }

        internal enum CH : ulong
        {
            id = 0x000018UL,
        }
        /// <summary>
        /// Defaults to 218 and is replaced by a bbOffset entry in Config.ini. It is written back on
        /// every save and passed to Starter.Main. sbOffset below follows the same path with its own
        /// key.
        /// </summary>
        internal static int bbOffset = 218;
        internal static int sbOffset = 218;

        /// <summary>
        /// Assigned in the constructor through FindName. A name missing from the XAML leaves the
        /// field null, and later code uses these fields without null checks.
        /// </summary>
        internal TextBox ck3TextBox, mb2TextBox;
        internal ComboBox languageBox;
        internal Slider maxBattleSizeSlider;
        System.Windows.Controls.Primitives.ToggleButton useSteamCkLauncher, useMbLauncher;
        ComboBox dyingChance;
        public MainWindow()
        {
            // The current process ID goes to KillAllProcess together with false. NewCK3 calls the
            // same method with true and 0.
            uint processID = (uint)Process.GetCurrentProcess().Id;
            NativeMethods.KillAllProcess(false, processID);

            // The dark theme with BlueGrey primary and Blue secondary swatches is applied before
            // the XAML is loaded by InitializeComponent.
            MaterialDesignThemes.Wpf.ITheme theme = MaterialDesignThemes.Wpf.Theme.Create(
                        MaterialDesignThemes.Wpf.Theme.Dark,
                        SwatchHelper.Lookup[MaterialDesignColors.PrimaryColor.BlueGrey],
                        SwatchHelper.Lookup[MaterialDesignColors.SecondaryColor.Blue]);


            var paletteHelper = new PaletteHelper();
            paletteHelper.SetTheme(theme);

            InitializeComponent();
            // With explicit shutdown, closing this window (as StartGame does) does not end the
            // process. Only the Shutdown call in WindowClose does.
            System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            ck3TextBox = this.FindName("ck3Path") as TextBox;
            mb2TextBox = this.FindName("mb2Path") as TextBox;
            languageBox = this.FindName("LanguageComboBox") as ComboBox;
            maxBattleSizeSlider = this.FindName("MaxBattleSizeSlider") as Slider;
            useSteamCkLauncher = this.FindName("UseSteamCkLauncher") as System.Windows.Controls.Primitives.ToggleButton;
            useMbLauncher = this.FindName("UseMbLauncher") as System.Windows.Controls.Primitives.ToggleButton;

            dyingChance = this.FindName("DyingChance") as ComboBox;
            TextBlock dc40 = this.FindName("dc40") as TextBlock;
            // dc40 is the starting selection. A dyingChance entry in Config.ini can replace it,
            // and StartGame needs some selection to parse a number.
            dyingChance.SelectedItem = dc40;

            // sr stays null when the file cannot be opened, which skips the whole read loop and
            // keeps every control at its default.
            StreamReader sr = null;
            try
            {
                // A missing or unreadable Config.ini leaves every control at its default. It is
                // read from beside the executable, where SaveConfigFile writes it.
                sr = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + "Config.ini");
            }
            catch
            {

            }
            if (sr != null)
            using (sr)
            {
                string text;
                // Keys are matched with Contains in the order below, so the first key found
                // anywhere in the line wins. The value is the text between the first '[' and the
                // first ']'. Example: "ck3path = [C:\g\ck3.exe]" has '[' at 10, so cutting from
                // ']' onward and then the first 11 characters leaves "C:\g\ck3.exe". A matched
                // line must contain '[' before ']'; otherwise Remove throws, and the exception
                // leaves the constructor.
                while ((text = sr.ReadLine()) != null)
                {
                    int openBracket = text.IndexOf("[", StringComparison.Ordinal);
                    int closeBracket = text.IndexOf("]", StringComparison.Ordinal);
                    if (text.Contains("ck3path"))
                    {
                        text = text.Remove(closeBracket, text.Length - closeBracket);
                        text = text.Remove(0, openBracket + 1);
                        ck3TextBox.Text = text.Trim();
                    }
                    else if (text.Contains("mb2path"))
                    {
                        text = text.Remove(closeBracket, text.Length - closeBracket);
                        text = text.Remove(0, openBracket + 1);
                        mb2TextBox.Text = text.Trim();
                    }
                    else if (text.Contains("language"))
                    {
                        text = text.Remove(closeBracket, text.Length - closeBracket);
                        text = text.Remove(0, openBracket + 1);
                        if (!String.IsNullOrEmpty(text))
                        {
                            // The saved language is the Name of a TextBlock inside the combo box.
                            // An unknown name gives null from FindName.
                            var langTextBock = this.FindName(text) as TextBlock;
                            try
                            {
                                languageBox.SelectedItem = langTextBock;
                            }
                            catch
                            {

                            }
                        }
                    }
                    else if (text.Contains("maxBattleSize"))
                    {
                        text = text.Remove(closeBracket, text.Length - closeBracket);
                        text = text.Remove(0, openBracket + 1);
                        // Parsed with the invariant culture, so the saved slider value must be a
                        // whole number. Surrounding spaces are accepted.
                        maxBattleSizeSlider.Value = int.Parse(text, CultureInfo.InvariantCulture);
                    }
                    else if (text.Contains("bbOffset"))
                    {
                        text = text.Remove(closeBracket, text.Length - closeBracket);
                        text = text.Remove(0, openBracket + 1);
                        bbOffset = int.Parse(text, CultureInfo.InvariantCulture);
                    }
                    else if (text.Contains("sbOffset"))
                    {
                        text = text.Remove(closeBracket, text.Length - closeBracket);
                        text = text.Remove(0, openBracket + 1);
                        sbOffset = int.Parse(text, CultureInfo.InvariantCulture);
                    }
                    else if (text.Contains("useSteamCkLauncher"))
                    {
                        text = text.Remove(closeBracket, text.Length - closeBracket);
                        text = text.Remove(0, openBracket + 1);
                        // Only the exact text "True", as bool?.ToString writes it, checks the
                        // toggle. "False", and the empty text a null IsChecked saves, both uncheck
                        // it.
                        if (text == "True")
                        {
                            useSteamCkLauncher.IsChecked = true;
                        }
                        else
                        {
                            useSteamCkLauncher.IsChecked = false;
                        }
                    }
                    else if (text.Contains("useMbLauncher"))
                    {
                        text = text.Remove(closeBracket, text.Length - closeBracket);
                        text = text.Remove(0, openBracket + 1);
                        if (text == "True")
                        {
                            useMbLauncher.IsChecked = true;
                        }
                        else
                        {
                            useMbLauncher.IsChecked = false;
                        }
                    }
                    else if (text.Contains("dyingChance"))
                    {
                        text = text.Remove(closeBracket, text.Length - closeBracket);
                        text = text.Remove(0, openBracket + 1);
                        if (!String.IsNullOrEmpty(text))
                        {
                            // A saved "40" looks up the TextBlock "dc40". This mirrors
                            // PrepareConfigFile, which drops the first two characters of the
                            // item's name.
                            var chanceTextBlock = this.FindName("dc" + text) as TextBlock;
                            try
                            {
                                dyingChance.SelectedItem = chanceTextBlock;
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// DragMove throws InvalidOperationException when the left button is not down. The
        /// exception is swallowed so a stray mouse event does nothing.
        /// </summary>
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Settings are saved first. Shutdown must be called explicitly because the constructor set
        /// ShutdownMode to OnExplicitShutdown.
        /// </summary>
        private void WindowClose(object sender, RoutedEventArgs e)
        {
            PrepareConfigFile();
            System.Windows.Application.Current.Shutdown();
        }
        private void WindowMinimize(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
        /// <summary>
        /// Copies the current control values into the static fields, then writes the file. A
        /// selected item named "dc40" becomes "40" through Substring(2). With nothing selected,
        /// language and chance are saved as empty brackets.
        /// </summary>
        private void PrepareConfigFile()
        {
            TextBlock lang = (TextBlock)languageBox.SelectedItem;
            string language = "";
            if (lang != null)
            {
                language = lang.Name;
            }

            TextBlock dc = (TextBlock)dyingChance.SelectedItem;
            string chance = "";
            if (dc != null)
            {
                chance = dc.Name;
                chance = chance.Substring(2);
            }

            // SaveConfigFile writes the statics, not the controls, for these five values. It
            // therefore only saves current text after this copy has run.
            ck3path = ck3TextBox.Text.Trim();
            mb2path = mb2TextBox.Text.Trim();
            MainWindow.language = language;
            MainWindow.dc = chance;
            MainWindow.maxBattleSize = maxBattleSizeSlider.Value.ToString(CultureInfo.InvariantCulture);

            SaveConfigFile();
        }
        /// <summary>
        /// The whole file is rewritten in the key = [value] form the constructor parses. Line order
        /// does not matter to the reader, since it matches by key. Any I/O exception is rethrown to
        /// the caller; for WindowClose and StartGame, that happens before shutdown or launch.
        /// </summary>
        internal void SaveConfigFile()
        {
            try
            {
                // Each save overwrites the whole file next to the executable, in UTF-8, as the
                // constructor reads it.
                using (StreamWriter sw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "Config.ini", false, Encoding.UTF8))
                {
                    //General settings
                    sw.WriteLine("ck3path = [" + ck3path + "]");
                    sw.WriteLine("mb2path = [" + mb2path + "]");
                    sw.WriteLine("language = [" + language + "]");
                    sw.WriteLine("dyingChance = [" + dc + "]");
                    sw.WriteLine("maxBattleSize = [" + maxBattleSize + "]");
                    sw.WriteLine("bbOffset = [" + bbOffset.ToString(CultureInfo.InvariantCulture) + "]");
                    sw.WriteLine("sbOffset = [" + sbOffset.ToString(CultureInfo.InvariantCulture) + "]");
                    // The launcher toggles are read straight from the controls rather than from
                    // statics, so they are always current.
                    sw.WriteLine("useSteamCkLauncher = [" + useSteamCkLauncher.IsChecked.ToString() + "]");
                    sw.WriteLine("useMbLauncher = [" + useMbLauncher.IsChecked.ToString() + "]");

                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        private void OpenCK3Path(object sender, RoutedEventArgs e)
        {
            // The filter shows only files named ck3.exe. The text box changes only when the dialog
            // returns true.
            var dlg = new OpenFileDialog
            {
                FileName = "ck3.exe",
                DefaultExt = ".exe",
                Filter = "CK3 EXE FILE|ck3.exe"
            };
            bool? result = dlg.ShowDialog();
            if (result == true && ck3TextBox != null)
            {
                ck3TextBox.Text = dlg.FileName;
            }
        }
        private void OpenMBPath(object sender, RoutedEventArgs e)
        {
            // Same as OpenCK3Path, but restricted to Bannerlord.exe.
            var dlg = new OpenFileDialog
            {
                FileName = "Bannerlord.exe",
                DefaultExt = ".exe",
                Filter = "MB EXE FILE |Bannerlord.exe"
            };
            bool? result = dlg.ShowDialog();
            if (result == true && mb2TextBox != null)
            {
                mb2TextBox.Text = dlg.FileName;
            }
        }
        private void CloseDialog(object sender, RoutedEventArgs e)
        {
            DialogHost dialog = this.FindName("Dialog") as DialogHost;
            dialog.IsOpen = false;
        }

        /// <summary>
        /// A null reference means no such window is open. The Close helpers reset the reference to
        /// null, so the Open and Show checks stay accurate.
        /// </summary>
        static CBLoadingWindow loadingWindow;
        static BattleButton battleButton;
        static SiegeButton siegeButton;
        static string ck3path, mb2path, language, dc, maxBattleSize;
        public void OpenCBLoadingWindow()
        {
            // Creates at most one loading window at a time. After CloseCBLoadingWindow, the next
            // call creates a fresh one.
            if (loadingWindow == null)
            {
                loadingWindow = new CBLoadingWindow();
                loadingWindow.Show();
            }
        }
        internal void CloseCBLoadingWindow()
        {
            if (loadingWindow != null)
            {
                loadingWindow.Close();
                loadingWindow = null;
            }
        }
        internal void CloseBattleButton()
        {
            if (battleButton != null)
            {
                battleButton.Close();
                battleButton = null;
            }
        }
        internal void HideBattleButton()
        {
            if (battleButton != null)
            {
                // Collapsing keeps the window object alive, so ShowBattleButton can bring it back.
                battleButton.Visibility = Visibility.Collapsed;
            }
        }
        internal void ShowBattleButton()
        {
            if (battleButton != null)
            {
                // battleButton is only created in StartGame after starterDomain is assigned, so
                // the domain exists here. The domain must hold an int under "bbOffset", or the
                // unboxing cast throws. StartGame itself stores only status, ckHooked and
                // tickThreadId, and passes the offset to Starter.Main.
                battleButton.Top = (int)starterDomain.GetData("bbOffset");
                battleButton.Visibility = Visibility.Visible;
            }
        }
        internal void CloseSiegeButton()
        {
            if (siegeButton != null)
            {
                siegeButton.Close();
                siegeButton = null;
            }
        }
        internal void HideSiegeButton()
        {
            if (siegeButton != null)
            {
                siegeButton.Visibility = Visibility.Collapsed;
            }
        }
        internal void ShowSiegeButton()
        {
            if (siegeButton != null)
            {
                // Same requirement as ShowBattleButton, with the "sbOffset" entry.
                siegeButton.Top = (int)starterDomain.GetData("sbOffset");
                siegeButton.Visibility = Visibility.Visible;
            }
        }
        internal void ShowBattleScroeboard()
        {
            // Each call opens a new scoreboard, and no reference to it is kept.
            BattleScoreboard battleScroeboard = new BattleScoreboard();
            battleScroeboard.Show();
        }
        private void Play(object sender, RoutedEventArgs e)
        {
            // Any content other than "PLAY", including "STOP", only resets the button through
            // ChangePlayButton(false). While StartGame runs, the button is disabled and holds a
            // ProgressBar, so the string cast is not reached then.
            string content = (string)(sender as Button).Content;
            if (content == "PLAY")
            {
                bool ck3Exists = File.Exists(ck3TextBox.Text.Trim());
                bool mb2Exists = File.Exists(mb2TextBox.Text.Trim());
                if (!ck3Exists || !mb2Exists)
                {
                    TextBlock checkExeText = this.FindName("CheckExeText") as TextBlock;
                    // When both files are missing, only the ck3.exe message is shown.
                    if (!ck3Exists)
                    {
                        checkExeText.Text = "File ck3.exe not found";
                    }
                    else
                    {
                        checkExeText.Text = "File Bannerlord.exe not found";
                    }
                    // All panels are collapsed first so the dialog shows exactly one message.
                    this.CollapseAllDialog();
                    (this.FindName("CheckExe") as ColorZone).Visibility = Visibility.Visible;
                    (this.FindName("Dialog") as DialogHost).IsOpen = true;
                    return;
                }

                // When CheckProcess reports true, the game is not started here. The ck3IsRunning
                // panel is left open for the user instead.
                if (NativeMethods.CheckProcess())
                {
                    this.CollapseAllDialog();
                    (this.FindName("ck3IsRunning") as ColorZone).Visibility = Visibility.Visible;
                    (this.FindName("Dialog") as DialogHost).IsOpen = true;
                }
                else
                {
                    StartGame(false);
                }
            }
            else
            {
                ChangePlayButton(false);
            }
        }
        private void NewCK3(object sender, RoutedEventArgs e)
        {
            // Calls KillAllProcess with true and 0, then starts a fresh game. ConnectCK3 instead
            // passes true to StartGame to reuse the running one.
            NativeMethods.KillAllProcess(true, 0);
            StartGame(false);
        }
        private void ConnectCK3(object sender, RoutedEventArgs e)
        {
            StartGame(true);
        }
        /// <summary>
        /// Replaced on every StartGame call. ShowBattleButton and ShowSiegeButton read their
        /// offsets from it.
        /// </summary>
        internal static AppDomain starterDomain;
        private void StartGame(bool connectCK3)
        {
            // Closes any open dialog and saves the settings before the launch begins.
            this.CloseDialog(null, null);
            this.PrepareConfigFile();


            Button playButton = this.FindName("PlayButton") as Button;
            playButton.IsEnabled = false;
            ProgressBar progressBar = new ProgressBar
            {
                Style = Application.Current.TryFindResource("MaterialDesignCircularProgressBar") as Style,
                Value = 0,
                IsIndeterminate = true
            };
            playButton.Content = progressBar;

            // The folder of the Bannerlord executable with a trailing backslash;
            // "D:\MB\bin\Bannerlord.exe" gives "D:\MB\bin\". As ApplicationBase, it is where the
            // new domain resolves assemblies.
            string loc = Path.GetDirectoryName(mb2TextBox.Text.Trim()) + "\\";
            starterDomain = AppDomain.CreateDomain("Crusader Blade", null, new AppDomainSetup
            {
                ApplicationBase = loc
            });
            // These values are stored before Starter is created, so they already exist in the new
            // domain when code there runs. Their types are int 1, bool false and uint 0.
            starterDomain.SetData("status", 1);
            starterDomain.SetData("ckHooked", false);
            starterDomain.SetData("tickThreadId", 0u);
            // Loads this assembly into the new domain by its file location and creates Starter
            // there.
            Starter starter = starterDomain.CreateInstanceFromAndUnwrap(GetType().Assembly.Location, typeof(Starter).FullName) as Starter;

            TextBlock lang = (TextBlock)languageBox.SelectedItem;
            string language = "";
            if (lang != null)
            {
                language = lang.Name;
            }
            // Bridge receives this window and the current thread's dispatcher before the button
            // windows open and Starter.Main runs.
            Bridge.mainWindow = this;
            Bridge.mainDispatcher = Dispatcher.CurrentDispatcher;

            battleButton = new BattleButton(this);
            battleButton.Show();

            siegeButton = new SiegeButton(this);
            siegeButton.Show();

            TextBlock dc = (TextBlock)dyingChance.SelectedItem;
            string chance = "";
            if (dc != null)
            {
                chance = dc.Name;
                chance = chance.Substring(2);
            }
            // Parsed with the current culture. An empty chance, from having no selection, throws
            // FormatException. The default dc40 gives 40.
            int dyingChanceValue = int.Parse(chance);
            // Main is called synchronously on the UI thread. This window closes only after it
            // returns.
            starter.Main(
                ck3TextBox.Text.Trim(),
                mb2TextBox.Text.Trim(),
                language,
                (int)maxBattleSizeSlider.Value,
                connectCK3,
                MainWindow.bbOffset,
                MainWindow.sbOffset,
                (bool)useSteamCkLauncher.IsChecked,
                (bool)useMbLauncher.IsChecked,
                dyingChanceValue,
                AppDomain.CurrentDomain
            );
            // Closing leaves the process and the battle and siege windows alive because shutdown
            // is explicit.
            this.Close();
        }
        /// <summary>
        /// All three panel names must resolve, since the results are used without null checks.
        /// </summary>
        public void CollapseAllDialog()
        {
            var tester = this.FindName("CheckExe") as ColorZone;
            var ck3AlreadyRunning = this.FindName("ck3IsRunning") as ColorZone;
            var moduleNotFound = this.FindName("moduleFileNotFound") as ColorZone;
            tester.Visibility = Visibility.Collapsed;
            ck3AlreadyRunning.Visibility = Visibility.Collapsed;
            moduleNotFound.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Unlike the checks in Play, this does not call CollapseAllDialog first. A caller that
        /// wants a single message must collapse the other panels itself.
        /// </summary>
        public void ModuleFileNotFound()
        {
            (this.FindName("moduleFileNotFound") as ColorZone).Visibility = Visibility.Visible;

            DialogHost dialog = this.FindName("Dialog") as DialogHost;
            dialog.IsOpen = true;
        }
        /// <summary>
        /// Both branches re-enable the button and replace the ProgressBar that StartGame put in it.
        /// true gives STOP with StopColor; false gives PLAY with SecondaryColor. A missing brush
        /// resource yields a null background.
        /// </summary>
        public void ChangePlayButton(bool isGameWorked)
        {
            Button playButton = this.FindName("PlayButton") as Button;
            if (isGameWorked)
            {
                playButton.IsEnabled = true;
                playButton.Background = Application.Current.TryFindResource("StopColor") as Brush;
                playButton.Content = "STOP";
            }
            else
            {
                playButton.IsEnabled = true;
                playButton.Background = Application.Current.TryFindResource("SecondaryColor") as Brush;
                playButton.Content = "PLAY";
            }
        }
        /// <summary>
        /// Clearing the selection after each click keeps no news item highlighted.
        /// </summary>
        private void NewsListBoxClick(object sender, MouseButtonEventArgs e)
        {
            ListBox newsListBox = this.FindName("NewsListBox") as ListBox;
            newsListBox.SelectedItem = null;
        }
        /// <summary>
        /// A right click on Play opens a new BattleTester window each time, bound to this window.
        /// </summary>
        private void MainWidowPlayRightClick(object sender, MouseButtonEventArgs e)
        {
            BattleTester battleTester = new BattleTester(this);
            battleTester.Show();
        }
    }
}
