/*
 * Relays window commands to the WPF UI thread: each static method wraps one call on mainWindow, or
 * the application shutdown, in a synchronous Dispatcher.Invoke, so the calling thread blocks until
 * the UI thread has run it. Both static fields must be set before any call. Static fields belong
 * to one application domain, so a call must run in the domain where they were set.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace CrusaderBlade.CBModule
{
    class Bridge : MarshalByRefObject
    {
        public static MainWindow mainWindow;
        public static Dispatcher mainDispatcher;

        public static void ShutdownApp()
        {
            // Starter runs this through mainDomain.DoCallBack once the game's entry point returns,
            // so it executes in that domain and uses that domain's dispatcher.
            mainDispatcher.Invoke(new Action(() => { Application.Current.Shutdown(); }));
        }

        public static void OpenCBLoadingWindow()
        {
            mainDispatcher.Invoke(new Action(() => { mainWindow.OpenCBLoadingWindow(); }));
        }

        public static void CloseCBLoadingWindow()
        {
            mainDispatcher.Invoke(new Action(() => { mainWindow.CloseCBLoadingWindow(); }));
        }

        public static void CloseBattleButton()
        {
            mainDispatcher.Invoke(new Action(() => { mainWindow.CloseBattleButton(); }));
        }

        public static void HideBattleButton()
        {
            mainDispatcher.Invoke(new Action(() => { mainWindow.HideBattleButton(); }));
        }

        public static void ShowBattleButton()
        {
            mainDispatcher.Invoke(new Action(() => { mainWindow.ShowBattleButton(); }));
        }

        public static void CloseSiegeButton()
        {
            mainDispatcher.Invoke(new Action(() => { mainWindow.CloseSiegeButton(); }));
        }

        public static void HideSiegeButton()
        {
            mainDispatcher.Invoke(new Action(() => { mainWindow.HideSiegeButton(); }));
        }

        public static void ShowSiegeButton()
        {
            mainDispatcher.Invoke(new Action(() => { mainWindow.ShowSiegeButton(); }));
        }

        public static void ShowBattleScroeboard()
        {
            mainDispatcher.Invoke(new Action(() => { mainWindow.ShowBattleScroeboard(); }));
        }
    }
}
