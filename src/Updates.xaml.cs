using System.Windows;
using System.Windows.Controls;

namespace ArmyProject
{
    /// <summary>
    /// Logique d'interaction pour Updates.xaml
    /// </summary>
    public partial class Updates : Window
    {
        public Updates()
        {
            InitializeComponent();
        }
    }
}
