using System.Windows;
using System.Windows.Controls;

namespace CrusaderBlade
{
    /// <summary>
    /// Логика взаимодействия для BattleScoreboard.xaml
    /// </summary>
    public partial class BattleScoreboard : Window
    {
        /// <summary>
        /// This only builds the XAML layout. Its beforeBattle and afterBattle panels start empty.
        /// </summary>
        public BattleScoreboard()
        {
            InitializeComponent();
        }
    }
}
