/*
 * Builds the following window from its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ArmyProject
{
    public partial class FollowingMenu : Window
    {
        public FollowingMenu()
        {
            InitializeComponent();
        }

        private void TextBoxName_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
