using H.NotifyIcon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Runtime.CompilerServices;
using System.IO;
using ArmyProject.Properties;
using System.Threading.Tasks;
using System.Xml;

namespace ArmyProject
{
    /// <summary>
    /// Saved with XmlSerializer, which writes only public read/write properties, so all four
    /// settings must stay public with both get and set. Armies holds army names, the same strings
    /// as the keys of WebContent.SArms.
    /// </summary>
    [Serializable]
    public class AlarmOptions
    {
        private bool _ASound;
        private bool _APopup;
        private List<string> _Armies;
        public bool ASound { get { return _ASound; } set { _ASound = value; } }
        public bool APopup { get { return _APopup; } set { _APopup = value; } }
        public List<string> Armies { get { return _Armies; } set { _Armies = value; } }
        /// <summary>
        /// The "Alarms active" check box: the alarm list is only built while it is ticked.
        /// </summary>
        public bool LeaveEnable { get; set; }
    }

    /// <summary>
    /// Logique d'interaction pour Alarm.xaml
    /// </summary>
    public partial class Alarm : Window, INotifyPropertyChanged
    {
        bool inPopup;
        private AlarmOptions _Options;
        private bool _ASound;
        private bool _APopup;
        private WebContent content;
        bool AlarmClick;
        bool PopupClick;



        public AlarmOptions Options { get { return _Options; } set { _Options = value; } }

        /// <summary>
        /// Bound two-way to the SoundAlarm radio button. Setting it to true also ticks CheckActive,
        /// but setting it to false leaves CheckActive as it is.
        /// </summary>
        public bool ASound
        {
            get { return _ASound; }
            set
            {
                SetField(ref _ASound, value, () => ASound);
                if (value){

                    CheckActive.IsChecked = true;
                }
            }
        }
        public bool APopup
        {
            get { return _APopup; }
            set
            {
                SetField(ref _APopup, value, () => APopup);
                if (value)
                {

                    CheckActive.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// ArmyList is filled before DeserializeOptions runs, and DeserializeOptions always leaves
        /// Options non-null.
        /// </summary>
        public Alarm(WebContent value )
        {
            InitializeComponent();
            DataContext = this;
            TopBar.MouseLeftButtonDown += delegate { DragMove(); };
            this.Hide();
            inPopup = false;
            content = value;
            _content = content;
            Icon = BitmapFrame.Create(new Uri("pack://siteoforigin:,,,/Icons/AppIcon.ico", UriKind.RelativeOrAbsolute));

            foreach (KeyValuePair<string,SerializableArm>  Arm in content.SArms)
            {
                ArmyList.Items.Add(Arm.Key);
            }
            DeserializeOptions();
            
            
        }
        /// <summary>
        /// Function called by the updating system to make (or not) noises and other visual alerts that an army in the watchlist has moved
        /// </summary>
        public void MakeAlarms(List<String> armieschanged, Update value, TaskBarIcon ico) {
            List<string> tmp = new List<string>();
            foreach (String str in armieschanged)
            {
                // Names must match exactly, since List.IndexOf uses string equality.
                if(this.Options.Armies.IndexOf(str) >= 0) {
                    tmp.Add(str);
                }
            }
            if (tmp.Count() > 0) { 
                if (this.Options.ASound)
                {
                    MakeNoise();
                }
                if (this.Options.APopup)
                {
                    Makepopup(tmp);
                }
                // If value or ico is null, the tray notification is skipped and the sound and box
                // still happen.
                try
                {
                    if(tmp.Count() > 0 && value.InfoPopup)
                    {
                        ico.DisplayPopupNotif();
                    }
                }
                catch(NullReferenceException ex)
                {

                }
            }
        }
        /// <summary>
        /// Gets the sound and makes it so it plays
        /// </summary>
        private void MakeNoise()
        {
            Stream str = Properties.Resources.Ringtone;
            SoundPlayer snd = new SoundPlayer(str);

            // SoundPlayer.Play returns at once and plays on another thread, so the alert does not
            // hold up the caller.
            snd.Play();
            
        }
        /// <summary>
        /// Gets the armies in alarm and makes a popup noticing us about them
        /// </summary>
        /// <param name="value"> Armies in alarms</param>
        private void Makepopup(List<string> value)
        {
            // For ["A","B"] this gives "Army(ies) in movement:\nA\nB", one name per line.
            string message="Army(ies) in movement:";
            foreach(string str in value)
            {
                message +="\n" + str;
            }
            MessageBox.Show(message , "Warning ennemy has moved",MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        /// <summary>
        /// Code for the simple close button on the top right of Alarms window app
        /// </summary>
        private void Button_Close(object sender, RoutedEventArgs e)
        {
            // The window is hidden rather than closed, so the same instance can be shown again
            // with its lists intact.
            this.Hide();
        }
        /// <summary>
        /// Code for the reduce button on the top right of Alarms window app
        /// </summary>
        private void Button_Reduce(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// Code for the save button, it stores the watchlist and the options then hides the window
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The saved watchlist is fully replaced by what DisplayArmy shows now. This must run
            // before SerializeOptions, which writes _Options as it stands.
            _Options.Armies = new List<string>();
            foreach (var item in DisplayArmy.ItemContainerGenerator.Items)
            {
                _Options.Armies.Add((string)item);
            }
            SerializeOptions();
            this.Hide();
        }

        /// <summary>
        /// Allow us to save options
        /// </summary>
        private  void SerializeOptions()
        {
            // FileMode.Create overwrites any earlier file. The relative path depends on the
            // working directory, and DeserializeOptions reads the same name.
            Stream filestream = File.Open("./ArmiesArlamOptions.el", FileMode.Create);
            XmlSerializer serializer = new XmlSerializer(typeof(AlarmOptions));
            // The bound flags are copied in here, so the file holds the radio state at save time.
            _Options.APopup = this.APopup;
            _Options.ASound = this.ASound;
            _Options.LeaveEnable = CheckActive.IsChecked == true;

            serializer.Serialize(filestream, _Options);
            filestream.Close();
        }
        /// <summary>
        /// Allow us to load options
        /// </summary>
        private void DeserializeOptions()
        {
            _Options = null;
            try
            {
                using (Stream filestream = File.Open("./ArmiesArlamOptions.el", FileMode.Open))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(AlarmOptions));
                    // The items are added first, then the flag setters, which tick CheckActive when
                    // true; the saved state of CheckActive is put back last.
                    _Options = (AlarmOptions)serializer.Deserialize(XmlReader.Create(filestream));
                    foreach (string str in _Options.Armies)
                    {
                        this.DisplayArmy.Items.Add(str);
                    }
                    APopup = _Options.APopup;
                    ASound = _Options.ASound;
                    // The switches' flags start from the loaded state, so the first click turns it off.
                    PopupClick = APopup;
                    AlarmClick = ASound;
                    CheckActive.IsChecked = _Options.LeaveEnable;
                }
            }
            catch(FileNotFoundException error)
            {
                _Options = new AlarmOptions();
                _Options.Armies = new List<string>();
            }
            catch(InvalidOperationException error)
            {
                _Options = new AlarmOptions();
                _Options.Armies = new List<string>();
            }
        }
        /// <summary>
        /// Code for the button add on the watchlist
        /// </summary>
        private void ButtonWatchlist_Click(object sender, RoutedEventArgs e)
        {
            // Works as a toggle: an army already in the watchlist is removed, otherwise it is
            // added.
            String str = (string)ArmyList.SelectedValue;
            foreach (var item in DisplayArmy.ItemContainerGenerator.Items)
            {
                if((item as string) == str) { 
                    DisplayArmy.Items.RemoveAt(DisplayArmy.Items.IndexOf(item)); 
                    return;
                }
            }
            DisplayArmy.Items.Add(str);
        }
        /// <summary>
        /// Makes the popup open when we point the checkbox os they work together and can't be separated
        /// </summary>
        private void CheckActive_MouseEnter(object sender, MouseEventArgs e)
        {
            Popup.IsOpen = true;
        }
        /// <summary>
        /// Makes the popup open when we point it
        /// </summary>
        private void CheckActivePopup_MouseEnter(object sender, MouseEventArgs e)
        {
            Popup.IsOpen = true;
            inPopup = true;
        }

        /// <summary>
        /// The 500 ms wait gives the pointer time to move from the checkbox onto the popup. If it
        /// gets there in time, inPopup keeps the popup open.
        /// </summary>
        async Task ClosePopupLater()
        {
            await Task.Delay(500);
            if (!inPopup)
            {
                Popup.IsOpen = false;
            }
        }
        /// <summary>
        /// Makes the popup close smoothly
        /// </summary>
        private async void CheckActive_MouseLeave(object sender, MouseEventArgs e)
        {
            await ClosePopupLater();
        }
        /// <summary>
        /// Makes the popup close as soon as we leave it
        /// </summary>
        private void CheckActivePopup_MouseLeave(object sender, MouseEventArgs e)
        {
            inPopup = false;
            Popup.IsOpen = false;
        }
        /// <summary>
        /// Makes the checkbox carry the checked state of the radio button since they need to work in match
        /// </summary>
        private void SoundAlarm_Click(object sender, RoutedEventArgs e)
        {
            // The two radio buttons are in separate groups and a click on a radio button cannot
            // uncheck it, so each one keeps its own flag and forces IsChecked to it, which makes
            // it act as an on/off switch.
            AlarmClick = !AlarmClick;
            ((RadioButton)sender).IsChecked = this.AlarmClick;
            if (AlarmClick)
            {
                CheckActive.IsChecked = true;
            }
        }
        /// <summary>
        /// Makes the checkbox carry the checked state of the radio button since they need to work in match
        /// </summary>
        private void PopupAlarm_Click(object sender, RoutedEventArgs e)
        {
            PopupClick = !PopupClick;
            ((RadioButton)sender).IsChecked = this.PopupClick;
            if (PopupClick)
            {
                CheckActive.IsChecked = true;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Those are for the binding between the UI and the variable to trigger other functions than the default
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Turns a lambda into its member name, for example () =&gt; ASound gives "ASound".
        /// Anything other than plain member access throws.
        /// </summary>
        protected virtual void OnPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> selectorExpression)
        {
            if (selectorExpression == null)
                throw new ArgumentNullException("selectorExpression");
            var body = selectorExpression.Body as System.Linq.Expressions.MemberExpression;
            if (body == null)
                throw new ArgumentException("The body must be a member expression");
            OnPropertyChanged(body.Member.Name);
        }

        /// <summary>
        /// Returns false and raises no event when the value has not changed.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, System.Linq.Expressions.Expression<Func<T>> selectorExpression)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(selectorExpression);
            return true;
        }
        /// <summary>
        /// Allow us to add manually an army 
        /// </summary>
        private void ButtonAddArmy_Click(object sender, RoutedEventArgs e)
        {
            // Also a toggle. A typed name that matches an entry in the drop-down removes it,
            // otherwise the name is added, even if WebContent does not know it.
            foreach(var item in ArmyList.ItemContainerGenerator.Items)
            {
                if((item as string) == NewArmy.Text)
                {
                    ArmyList.Items.RemoveAt(ArmyList.Items.IndexOf(item));
                    return;
                }
            }
            ArmyList.Items.Add(NewArmy.Text);
        }
        /// <summary>
        /// Make it possible to remove from the watchlist quickly
        /// </summary>
        private void DisplayArmy_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // SelectedIndex is -1 when a double click lands on no item. The saved options change
            // only on Save.
            if (DisplayArmy.SelectedIndex >= 0)
            {
                
                DisplayArmy.Items.Remove(DisplayArmy.SelectedItem);
            }
        }
    }
}
