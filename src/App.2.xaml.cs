using System.Windows;
using System.Windows.Threading;

namespace ArmyProject
{
    /// <summary>
    /// Logique d'interaction pour App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
