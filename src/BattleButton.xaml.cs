/*
 * A floating image button that starts hidden and shares state with the rest of the program only
 * through the "status" and "bbOffset" entries of MainWindow.starterDomain. A normal click hides it
 * and moves status from 4 to 5; any other status is left unchanged. A double click toggles an edit
 * mode, held in the static isChanging flag, in which clicks shift bbOffset by 2 instead of hiding
 * the button. Leaving edit mode copies the offset into MainWindow.bbOffset and saves the config.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CrusaderBlade
{
    /// <summary>
    /// Логика взаимодействия для BattleButton.xaml
    /// </summary>
    public partial class BattleButton : Window
    {
        /// <summary>
        /// Static, so every instance of this window shares the same edit mode.
        /// </summary>
        static bool isChanging = false;
        internal static MainWindow mainWindow;
        public BattleButton(MainWindow mainWindow)
        {
            InitializeComponent();
            BattleButton.mainWindow = mainWindow;
            Visibility = Visibility.Hidden;
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            // Dropping Topmost and then setting it again after losing focus puts the window back
            // above the window that took focus.
            Topmost = false; //нижнее окно
            Topmost = true;
        }

        private void BattleRun(object sender, MouseButtonEventArgs e)
        {
            if (isChanging)
            {
                // Example: an offset of 10 becomes 12. The return keeps the button visible while
                // it is being positioned.
                int r = (int)MainWindow.starterDomain.GetData("bbOffset");
                r += 2;
                MainWindow.starterDomain.SetData("bbOffset", r);
                return;
            }
            Visibility = Visibility.Collapsed;
            if ((int)MainWindow.starterDomain.GetData("status") == 4)
                MainWindow.starterDomain.SetData("status", 5);
        }

        private void ChangePosition(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                if (isChanging)
                {
                    isChanging = false;
                    MainWindow.starterDomain.SetData("status", 4);
                    // The first press of this double click moved the button; that is undone.
                    MainWindow.starterDomain.SetData("bbOffset", (int)MainWindow.starterDomain.GetData("bbOffset") + 2);
                    MainWindow.bbOffset = (int)MainWindow.starterDomain.GetData("bbOffset");
                    mainWindow.SaveConfigFile();
                    bbImage.Opacity = 1;
                }
                else
                {
                    // Status 8 holds while editing lasts, and the lowered opacity shows that edit
                    // mode is on.
                    isChanging = true;
                    MainWindow.starterDomain.SetData("status", 8);
                    bbImage.Opacity = 0.4;
                }
            }
            else if (isChanging)
            {
                // In edit mode a single right click nudges the offset by -2.
                int r = (int)MainWindow.starterDomain.GetData("bbOffset");
                r -= 2;
                MainWindow.starterDomain.SetData("bbOffset", r);
            }

        }

        
    }
}
