using System.Windows;
using System.Xml.Serialization;
using CrusaderBlade.CBModule;

namespace CrusaderBlade
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : Application
    {
    }

}
