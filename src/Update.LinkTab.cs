/*
 * Backs the update window. It finds the most recent army entry, fills the link tab from the alarm
 * rows, opens a clicked link in the embedded browser, and keeps three settings on disk.
 * getLastLink folds every stored entry through Compare, which keeps the later Maj date. MakeLinks
 * copies each AlarmDetails row of the alarm window into LinkTabList. Enabled, InfoPopup and
 * SilentMode are read from ./Updater/status when the window loads and written back as an
 * UpdateTempData when it is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using System.IO;
using H.NotifyIcon;
using System.Windows.Input;

namespace ArmyProject
{
    /// <summary>
    /// The on-disk shape of the three settings; XmlSerializer writes each public field as an
    /// element.
    /// </summary>
    [Serializable]
    public class UpdateTempData
    {
        public bool Enabled;
        public bool InfoPopup;
        public bool SilentMode;
    }
    public partial class Update : Window
    {
        public bool Enabled;
        public bool done = false;
        public bool SuiviPopup = false;

        public Color green = (Color)ColorConverter.ConvertFromString("#008000");
        public Color red = (Color)ColorConverter.ConvertFromString("#a52a2a");

        private XmlSerializer serializer = new XmlSerializer(typeof(UpdateTempData));

        #region methode

        /// <summary>
        /// SArms must hold at least one army with at least one entry, because the search starts
        /// from SArms[0].Armies[0].
        /// </summary>
        public string getLastLink(SerializableArm[] SArms)
        {
            ArmyDetails lastUpdate = SortLastArmyUpdate(SArms);
            return lastUpdate.Link;
        }
        private ArmyDetails SortLastArmyUpdate(SerializableArm[] SArms)
        {
            ArmyDetails lastUpdate;

            lastUpdate = RecentUpdate(SArms[0].Armies, SArms[0].Armies[0]);

            for (int i = 1; i < SArms.Length; i++)
            {
                lastUpdate = RecentUpdate(SArms[i].Armies, lastUpdate);
            }
            return lastUpdate;
        }

        private ArmyDetails RecentUpdate(List<ArmyDetails> army, ArmyDetails ref_army)
        {
            
            ArmyDetails LastUpdate;
            ArmyDetails lastArmy;
            lastArmy = SortLastArmyEntree(army, army[0]);
            LastUpdate = Compare(ref_army, lastArmy);
            return LastUpdate;
        }

        private ArmyDetails SortLastArmyEntree(List<ArmyDetails> armies, ArmyDetails refArmy)
        {
            foreach (var army in armies)
            {
                refArmy = Compare(refArmy, army);
            }
            return refArmy;
        }

        /// <summary>
        /// Only a strictly later date replaces the reference. With entries from 1, 3 and 3 March,
        /// the first 3 March entry is kept.
        /// </summary>
        private ArmyDetails Compare(ArmyDetails oldArmy, ArmyDetails actualArmy)
        {
            if (compareTime(ParseDateTime(oldArmy.Maj), ParseDateTime(actualArmy.Maj)))
            {
                return actualArmy;
            }
            else
            {
                return oldArmy;
            }
        }
        private bool compareTime(DateTime time1, DateTime actual)
        {
            if (time1 < actual)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private DateTime ParseDateTime(string maj)
        {
            // DateTime.Parse follows the current culture and throws FormatException on text it
            // cannot read.
            DateTime parse = DateTime.Parse(maj);
            return parse;
        }

        //update tab
        public void MakeLinks(Alarm alarm, TaskBarIcon ico)
        {
            // Items are added directly rather than through ItemsSource, so the tab can be cleared
            // and edited one item at a time.
            LinkTabList.Items.Clear();
            foreach (AlarmDetails entry in alarm.AlarmList.Items)
            {
                // Bg is a black brush at alpha 100 out of 255, the same on every row.
                LinkTabList.Items.Add(new LinkTabVisuData
                {
                    ArmyName = entry.Nom,
                    Bg = new SolidColorBrush(Color.FromArgb(100, 0, 0, 0)),
                    Cout = entry.Cout,
                    Troops = entry.Parchment,
                    Maj = entry.Description,
                    Link = entry.link
                });
            }
            // The notification goes through the TaskBarIcon, which exists only after the main
            // window was reduced in silent mode.
            if(InfoPopup && ico != null)
            {
                ico.DisplayUpdateNotif();
            }
        }

        /// <summary>
        /// Returns the row whose Link equals the given text; otherwise it returns a blank
        /// placeholder that is held by no list.
        /// </summary>
        private LinkTabVisuData GetContent(string Content)
        {
            LinkTabVisuData Empty = new LinkTabVisuData();
            Empty.ArmyName = "";
            Empty.Maj = "";
            Empty.Link = "";
            Empty.Troops = null;
            Empty.Cout = null;
            Empty.Bg = null;
            foreach (var item in LinkTabList.Items)
            {
                if (((LinkTabVisuData)item).Link == Content)
                {
                    return (LinkTabVisuData)item;
                }
            }
            return Empty;
        }
        #endregion
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Deserialize();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the clicked Image, whose DataContext is the LinkTabVisuData row. A
            // link that is not an absolute URI makes the Uri constructor throw.
            Image image = e.OriginalSource as Image;
            LinkTabVisuData content = (LinkTabVisuData)image.DataContext;
            OpenLink(content.Link);

        }
        private void OpenLink(string content)
        {
            LinkWeb.Source = new Uri(content);
        }

        private void AutoUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Automatic updating and silent mode are switched together, so Enabled and SilentMode
            // stay equal.
            if (AutoUpdateButton.IsChecked == true)
            {
                SilentButton.IsChecked = true;
                SilentMode = true;
                Enabled = true;
            }
            else
            {
                SilentButton.IsChecked = false;
                SilentMode = false;
                Enabled = false;
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            // The settings are written to disk only when the window is cancelled.
            Serialize();
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            // Before any page is opened the browser has no Source, and no row is removed.
            LinkTabList.Items.Remove(GetContent(LinkWeb.Source?.AbsoluteUri));
            LinkWeb.Navigate("https://army-tracker.example/#/set-army-count/");
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            LinkTabList.Items.Clear();
        }

        private void Information_Click(object sender, RoutedEventArgs e)
        {

        }

        #region Serialization
        private void Serialize()
        {
            UpdateTempData serializable = new UpdateTempData();
            //Copy info
            serializable.Enabled = Enabled;
            serializable.InfoPopup = InfoPopup;
            serializable.SilentMode = SilentMode;
            
            //and save it into file
            TextWriter TextWriter = new StreamWriter(@"./Updater/status", false);
            // The writer above needs ./Updater to exist, because StreamWriter does not create
            // folders.
            serializer.Serialize(TextWriter, serializable);
            TextWriter.Close();
        }
        private void Deserialize()
        {
            // Without the file, the settings and their check boxes keep whatever values they
            // already had.
            if (File.Exists(@"./Updater/status"))
            {
                System.IO.TextReader TextReader = new StreamReader(@"./Updater/status");
                UpdateTempData serializable = (UpdateTempData)serializer.Deserialize(TextReader);
                TextReader.Close();

                Enabled = serializable.Enabled;
                InfoPopup = serializable.InfoPopup;
                SilentMode = serializable.SilentMode;

                AutoUpdateButton.IsChecked = Enabled;
                PopupButton.IsChecked = InfoPopup;
                SilentButton.IsChecked = SilentMode;
            }
        }

        #endregion
    }
}
