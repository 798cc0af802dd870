/*
 * A loading window with no logic beyond its XAML, closed by a double click on its grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CrusaderBlade
{
    /// <summary>
    /// Логика взаимодействия для CBLoadingWindow.xaml
    /// </summary>
    public partial class CBLoadingWindow : Window
    {
        public CBLoadingWindow()
        {
            InitializeComponent();

            
        }

        private void Grid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A single press leaves the window open.
            if (e.ClickCount == 2)
            {
                Close();
            }
        }
    }
}
