/*
 * Lists every non-empty key of the army dictionary in a combo box and, on Generate, passes either
 * the selected army or the whole dictionary to the web content writer together with the codes. A
 * checkbox flag chooses between the two. A search box moves the combo selection to the first key
 * containing the typed text. The window hides rather than closes, so the same instance can be
 * shown again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ArmyProject
{
    /// <summary>
    /// Logique d'interaction pour History.xaml
    /// </summary>
    public partial class History : Window
    {
        private Dictionary<string, SerializableArm> SArms;
        public WebContent content;
        public Dictionary<string, string> Codes;
        private bool AllArmies;


        public History(Dictionary<string, SerializableArm> tmp, WebContent cont, Dictionary<string,string> codes)
        {
            InitializeComponent();
            TopBar.MouseLeftButtonDown += delegate { DragMove(); };
            content = cont;
            _content = cont;
            Codes = codes;
            SArms = tmp;
            _sArms = tmp;
            AllArmies = false;
            // Empty keys stay in the dictionary but are not offered in the combo, so they can only
            // be written through the all-armies path.
            foreach(KeyValuePair<string,SerializableArm> item in SArms)
            {
                if(item.Key != "")
                {
                    Combo.Items.Add(item.Key);
                }
            }
            
        }

        private void Button_Close(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Hide(); // simply hide our window
        }

        private void Button_Reduce(object sender, System.Windows.RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized; // setting state to minimized
        }

        private void ButtonGenerate_Click(object sender, RoutedEventArgs e)
        {
            if (!AllArmies)
            {
                // With no selection the window stays open, while a typed key not found in the
                // dictionary writes nothing but still hides the window.
                string key = Combo.Text;
                if (key == "")
                {
                    return;
                }
                if (SArms.ContainsKey(key))
                {
                    content.WriteInFile(SArms[key], Codes);
                }
            }
            else
            {
                content.WriteInFile(SArms, Codes);
            }
            this.Hide();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Matching is a case-insensitive substring test, so typing "par" matches "Paris Army".
            // Empty text matches every key, selecting the first in dictionary order.
            var value = SArms.Where(i => (i.Key.IndexOf(textBox.Text, 0, StringComparison.OrdinalIgnoreCase) >= 0));
            if (value.Count() == 0) 
            {
                Combo.SelectedIndex = -1;
            }
            else
            {
                // If the first match is the empty key, which the combo never received, IndexOf
                // gives -1 and the selection is cleared.
                Combo.SelectedIndex = Combo.Items.IndexOf(value.First().Key);
            }
            FindData(textBox);
        }

        private void CheckBox_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            AllArmies = false;
        }

        private void CheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            AllArmies = true;
        }
    }
}
