/*
 * Keeps the tag codes used to wrap text in a string-to-string map that the settings window edits.
 * On construction the map is read from a BaliseCodeConf XML file beside the executable, or filled
 * with defaults when that file is absent. Its values are then pushed into the window's check box
 * and text boxes. Each control's change handler writes its new value straight back into Codes
 * under the matching key. Saving hides the window and rewrites the whole file from Codes, while
 * closing only hides it and leaves edits in memory unsaved.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Reflection;
using System.Xml.Serialization;

namespace ArmyProject
{
    /// <summary>
    /// One name/value pair of the tag codes as written to BaliseCodeConf.
    /// </summary>
    public class item
    {
        /// <summary>
        /// XmlSerializer writes these public fields as name and value child elements, holding the
        /// dictionary key and its text.
        /// </summary>
        public string name;
        public string value;
    }

    /// <summary>
    /// Logique d'interaction pour Options.xaml
    /// </summary>
    public partial class Options : System.Windows.Window
    {
        private Dictionary<string, string> _Codes;
        /// <summary>
        /// Keys are the names used by the handlers below. CheckMajColor holds "true" or "false" so
        /// that bool.Parse can read it back.
        /// </summary>
        public Dictionary<string, string> Codes
        {
            get { return _Codes; }
            set { _Codes = value; }
        }
        
        public Options()
        {
            // Replaced as soon as GetConfCodes reads the file or builds the defaults.
            Codes = new Dictionary<string, string>();
            ICON = BitmapFrame.Create(new Uri("pack://siteoforigin:,,,/Icons/AppIcon.ico", UriKind.RelativeOrAbsolute));
            // InitializeComponent must run before GetConfCodes, which writes into the XAML
            // controls, and before TopBar is used on the next line.
            InitializeComponent();
            // Lets the borderless window be dragged by its top bar while the left button is held.
            TopBar.MouseLeftButtonDown += delegate { DragMove(); };
            GetConfCodes();
            Deserialize();
        }
        
        public void SetConfCodes()
        {
            try
            {
                string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                int index;
                if ((index = path.IndexOf("file:\\")) >= 0)
                    path = path.Remove(index, 6);
                // FileMode.Create truncates an existing file, so after saving the file holds only
                // the current entries.
                Stream stream = new FileStream(path + "\\BaliseCodeConf", FileMode.Create);
                XmlSerializer ser = new XmlSerializer(typeof(item[]), new XmlRootAttribute() { ElementName = "items" });
                // Each dictionary entry becomes one item element under the items root, in the
                // dictionary's enumeration order.
                ser.Serialize(stream, Codes.Select(kv => new item { name = kv.Key, value = kv.Value}).ToArray());
                stream.Close();
            }
            catch (Exception e)
            { MessageBox.Show(e.Message, "BaliseCodeConf not saved", MessageBoxButton.OK, MessageBoxImage.Error); }
        }

        private void GetConfCodes()
        {
            try
            {
                string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                Console.WriteLine(path);
                int index;
                if ((index = path.IndexOf("file:\\")) >= 0)
                    path = path.Remove(index, 6);
                // FileMode.Open throws FileNotFoundException when the file is absent, and that
                // exception selects the defaults branch below.
                Stream stream = new FileStream(path + "\\BaliseCodeConf", FileMode.Open);
                XmlSerializer ser = new XmlSerializer(typeof(item[]), new XmlRootAttribute() { ElementName = "items" });
                // ToDictionary throws on a repeated name. That error and any XML error are not
                // caught here, so they leave the constructor.
                Codes = ((item[])ser.Deserialize(stream)).ToDictionary(i => i.name, i => i.value);
                stream.Close();
            }
            catch (FileNotFoundException)
            {
                // The defaults supply every key read below, so a first run without the file fills
                // all controls.
                Codes = new Dictionary<string, string>();
                Codes.Add("CheckMajColor", "true");
                Codes.Add("OpenSupMajCode", "[color=red]");
                Codes.Add("CloseSupMajCode", "[/color]");
                Codes.Add("OpenInfMajCode", "[color=orange]");
                Codes.Add("CloseInfMajCode", "[/color]");
                Codes.Add("OpenNormalText", "");
                Codes.Add("CloseNormalText", "");
                Codes.Add("OpenCityText", "[i][b]");
                Codes.Add("CloseCityText", "[/b][/i]");
                Codes.Add("OpenProvinceText", "[b][color=darkred]");
                Codes.Add("CloseProvinceText", "[/color][/b]");
            }
            // Every key must exist at this point: a file lacking one throws KeyNotFoundException,
            // and CheckMajColor must parse as true or false.
            CheckMajColor.IsChecked = bool.Parse(Codes["CheckMajColor"]);
            OpenSupMajCode.Text = Codes["OpenSupMajCode"];
            CloseSupMajCode.Text = Codes["CloseSupMajCode"];
            OpenInfMajCode.Text = Codes["OpenInfMajCode"];
            CloseInfMajCode.Text = Codes["CloseInfMajCode"];
            OpenNormalText.Text = Codes["OpenNormalText"];
            CloseNormalText.Text = Codes["CloseNormalText"];
            OpenCityText.Text = Codes["OpenCityText"];
            CloseCityText.Text = Codes["CloseCityText"];
            OpenProvinceText.Text = Codes["OpenProvinceText"];
            CloseProvinceText.Text = Codes["CloseProvinceText"];
        }

        private void Button_Close(object sender, RoutedEventArgs e)
        {
            // Hides rather than closes, so the instance and its in-memory Codes can be shown
            // again. Edits are not written to disk.
            this.Hide();
        }

        private void Button_Reduce(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The window is already hidden when SetConfCodes shows its own error box on a failed
            // write.
            this.Hide();
            SetConfCodes();
        }

        private void CheckMajColor_Checked(object sender, RoutedEventArgs e)
        {
            // Stored as text so that the map stays string-to-string and serializes like the other
            // entries.
            Codes["CheckMajColor"] = "true";
        }

        private void CheckMajColor_Unchecked(object sender, RoutedEventArgs e)
        {
            Codes["CheckMajColor"] = "false";
        }

        private void OpenSupMajCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The sender is the edited box, and its current text replaces the stored code for this
            // key.
            TextBox text = sender as TextBox;
            Codes["OpenSupMajCode"] = text.Text;
        }

        private void CloseSupMajCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = sender as TextBox;
            Codes["CloseSupMajCode"] = text.Text;
        }
        private void OpenInfMajCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = sender as TextBox;
            Codes["OpenInfMajCode"] = text.Text;
        }

        private void CloseInfMajCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = sender as TextBox;
            Codes["CloseInfMajCode"] = text.Text;
        }
        private void OpenNormalText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = sender as TextBox;
            Codes["OpenNormalText"] = text.Text;
        }

        private void CloseNormalText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = sender as TextBox;
            Codes["CloseNormalText"] = text.Text;
        }
        private void OpenCityText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = sender as TextBox;
            Codes["OpenCityText"] = text.Text;
        }

        private void CloseCityText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = sender as TextBox;
            Codes["CloseCityText"] = text.Text;
        }
        private void OpenProvinceText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = sender as TextBox;
            Codes["OpenProvinceText"] = text.Text;
        }

        private void CloseProvinceText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = sender as TextBox;
            Codes["CloseProvinceText"] = text.Text;
        }
    }
}
