/*
 * Runs a hidden settings window for automatic reloading. The user sets an interval with
 * press-and-hold arrows and chooses silent, popup and launch-at-startup flags. Save restarts the
 * main window's timer, writes the startup flag and stores the options in a binary file. The
 * interval is kept as a count _Time and a one-letter unit in unite, and UpdateTime is their
 * display text "count unit", which is also what is saved and parsed back on load. Properties raise
 * PropertyChanged through SetField, so XAML bound to this DataContext follows each change.
 */
using H.NotifyIcon;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
namespace ArmyProject
{
    /// <summary>
    /// Interaction logic for Update.xaml
    /// </summary>
    public partial class Update : System.Windows.Window, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// _Time and unite together define the interval; unite is one of m, h, j or y and is tested
        /// by its first letter.
        /// </summary>
        private bool _AutoUpdate;
        private string _UpdateTime;
        private bool _SilentMode;
        private bool _InfoPopup;
        private bool _AutoLaunch;
        private int _Time;
        private string unite = "m";
        public MainWindow window;
        /// <summary>
        /// The window starts hidden, and Button_Close also only hides it, so one instance is
        /// reused. window must be set before DeserializeOptions runs, because loading may call
        /// StartTimer on its timer.
        /// </summary>
        public Update(MainWindow wind)
        {
            AutoUpdate = false;
            window = wind;
            UpdateTime = _Time.ToString()+" "+unite;
            InitializeComponent();
            Icon = BitmapFrame.Create(new Uri("pack://siteoforigin:,,,/Icons/AppIcon.ico", UriKind.RelativeOrAbsolute));
            DataContext = this;
            TopBar.MouseLeftButtonDown += delegate { DragMove(); };
            Hide();
            Reg = new WriteOnRegister();
            AutoLaunch = false;
            DeserializeOptions();
        }

        public bool AutoUpdate
        {
            get { return _AutoUpdate; }
            // Turning auto update on while the count is 0 steps it to "1 m", and turning it off
            // resets the text to "0 m". IncreaseCounter sets AutoUpdate true again, but by then
            // _Time is 1, so this setter does not call it a second time.
            set
            {
                SetField(ref _AutoUpdate, value, () => AutoUpdate);
                if (value == true && _Time == 0)
                    IncreaseCounter();
                if (value == false)
                {
                    _Time = 0;
                    unite = "m";
                    UpdateTime = _Time.ToString() + " " + unite;
                }
            }
        }
        public string UpdateTime
        {
            get { return _UpdateTime; }
            set { SetField(ref _UpdateTime, value, () => UpdateTime); }
        }

        public bool SilentMode
        {
            get { return _SilentMode; }
            set { SetField(ref _SilentMode, value, () => SilentMode); }
        }
        public bool InfoPopup
        {
            get { return _InfoPopup; }
            set { SetField(ref _InfoPopup, value, () => InfoPopup); }
        }

        public bool AutoLaunch
        {
            get { return _AutoLaunch; }
            set { SetField(ref _AutoLaunch, value, () => AutoLaunch); }
        }

        /// <summary>
        /// Steps up one and carries into the next unit. For example, 60 m + 1 gives 61, which
        /// becomes 1 h; 23 h + 1 gives 1 j; 364 j + 1 gives 1 y. Years have no upper carry, and any
        /// step turns AutoUpdate on.
        /// </summary>
        private void IncreaseCounter()
        {
            _Time++;
            AutoUpdate = true;
            if (_Time > 60 && unite[0] == 'm')
            {
                _Time = 1;
                unite = "h";
            }
            if (_Time >= 24 && unite[0] == 'h')
            {
                _Time = 1;
                unite = "j";
            }
            if (_Time >= 365 && unite[0] == 'j')
            {
                _Time = 1;
                unite = "y";
            }
            UpdateTime = _Time.ToString() + " " + unite;
        }
        /// <summary>
        /// Steps down one and borrows from the unit below: 1 h − 1 gives 60 m, 1 j − 1 gives 24 h,
        /// and 1 y − 1 gives 365 j. Reaching 0 or less in minutes clamps to 0 and turns AutoUpdate
        /// off, and that setter writes "0 m".
        /// </summary>
        private void DecreaseCounter()
        {
            _Time--;
            if (_Time <= 0 && unite[0] == 'm')
            {
                _Time = 0;
                unite = "m";
                AutoUpdate = false;
            }
            if (_Time == 0 && unite[0] =='h')
            {
                _Time = 60;
                unite = "m";
            }
            if (_Time == 0 && unite[0] =='j')
            {
                _Time = 24;
                unite = "h";
            }
            if (_Time == 0 && unite[0] == 'y')
            {
                _Time = 365;
                unite = "j";
            }
            UpdateTime = _Time.ToString() + " " + unite;
        }
        #region Propertys
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copies the delegate so that a handler removed between the null check and the call
            // cannot make the call fail.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Reads the property name from a lambda, so () =&gt; AutoUpdate gives "AutoUpdate". Any
        /// body other than a member access is rejected.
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
        protected bool SetField<T>(ref T field,
        T value, System.Linq.Expressions.Expression<Func<T>> selectorExpression)
        {
            // Returns false and raises nothing when the value is unchanged under the type's
            // default equality, so setting a property to the same value does not notify bindings.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(selectorExpression);
            return true;
        }
        #endregion
        private void Button_Close(object sender, RoutedEventArgs e) { Hide(); }
        private void Button_Reduce(object sender, RoutedEventArgs e) { this.WindowState = WindowState.Minimized; }

        private WriteOnRegister Reg;
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Stops the timer first, so a disabled auto update leaves it stopped and an enabled
            // one restarts with the new interval.
            window.timer.Stop();
            if (AutoUpdate)
            {
                StartTimer();
            }
            // Passes the launch-at-startup choice to WriteOnRegister on every save, whether or not
            // it changed.
            if (AutoLaunch) { Reg.SetRegistery(true); } else { Reg.SetRegistery(false); }
            SerializeOptions();
            Hide();
        }

        /// <summary>
        /// Sets the reload interval from _Time and unite, then starts the timer.
        /// </summary>
        private void StartTimer()
        {
            // For example, "2 j" gives 2 days, while "1 y" gives 365 days, which is above the
            // bound and is cut to it. The year count is multiplied as an int before the
            // conversion. Any other unit text falls back to 8 hours.
            switch (unite)
            {
                case "m":
                    window.timer.Interval = TimeSpan.FromMinutes(_Time);
                    break;
                case "h":
                    window.timer.Interval = TimeSpan.FromHours(_Time);
                    break;
                case "j":
                    window.timer.Interval = Bounded(TimeSpan.FromDays(_Time));
                    break;
                case "y":
                    window.timer.Interval = Bounded(TimeSpan.FromDays(_Time * 365));
                    break;
                default:
                    window.timer.Interval = TimeSpan.FromHours(8);
                    break;
            }
            window.timer.Start();
        }

        /// <summary>
        /// The timer waits int.MaxValue milliseconds at the most, about 24.8 days, so a longer
        /// interval reloads at that bound.
        /// </summary>
        private static TimeSpan Bounded(TimeSpan interval)
        {
            TimeSpan longest = TimeSpan.FromMilliseconds(int.MaxValue);
            return interval < longest ? interval : longest;
        }

        private void SerializeOptions()
        {
            // FileMode.Create replaces any earlier file, and the path is relative to the process's
            // working directory. Only the display text UpdateTime is stored for the interval, so
            // loading must split it back into count and unit.
            System.IO.Stream stream = System.IO.File.Open("./ArmiesUpdateOptions.el", System.IO.FileMode.Create);
            var bf = new BinaryFormatter();
            SaveUpdateOptions s = new SaveUpdateOptions()
            { _AutoLaunch = this.AutoLaunch, _AutoUpdate = this.AutoUpdate, _InfoPopup = this.InfoPopup, _SilentMode = this.SilentMode, _UpdateTime = this.UpdateTime };
            bf.Serialize(stream, s);
            stream.Close();
        }
        private void DeserializeOptions()
        {
            // Only FileNotFoundException is caught, and with no file the constructor's defaults
            // stay. Other read, cast or parse failures propagate out of the constructor.
            try
            {
                System.IO.Stream stream = System.IO.File.Open("./ArmiesUpdateOptions.el", System.IO.FileMode.Open);
                var bf = new BinaryFormatter();
                // Limits what the stream may create to the options type.
                bf.Binder = new OptionsBinder();
                SaveUpdateOptions s = (SaveUpdateOptions)bf.Deserialize(stream);
                stream.Close();
                // AutoUpdate is set before UpdateTime because its setter may rewrite UpdateTime.
                // The loaded text then overrides it, and _Time and unite are read back from it.
                this.AutoUpdate = s._AutoUpdate;
                this.AutoLaunch = s._AutoLaunch;
                this.UpdateTime = s._UpdateTime;
                // Expects "count unit" with one space, so "3 h" gives _Time 3 and unite "h". This
                // runs after AutoUpdate is set, so the values its setter wrote are replaced.
                string[] time = s._UpdateTime.Split(' ');
                _Time = int.Parse(time[0]);
                unite = time[1];
                // A saved auto update reloads at the saved interval from the start.
                if (AutoUpdate)
                {
                    StartTimer();
                }
                this.SilentMode = s._SilentMode;
                this.InfoPopup = s._InfoPopup;
            }
            catch (System.IO.FileNotFoundException se)
            { }
        }
        private sealed class OptionsBinder : SerializationBinder
        {
            /// <summary>
            /// Matches on the full type name alone and ignores the assembly name. Any other type in
            /// the stream throws SerializationException, which DeserializeOptions does not catch.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(SaveUpdateOptions).FullName)
                    return typeof(SaveUpdateOptions);
                throw new SerializationException("Unexpected type in options file: " + typeName);
            }
        }
        #region Increase decrease controles
        /// <summary>
        /// async void lets the mouse handlers start the loop without awaiting it.
        /// </summary>
        public async void launchIncrease()
        {
            await IncreaseWhileDown();
        }
        async Task IncreaseWhileDown()
        {
            // Each pass waits and then steps, and buttondown is checked only before the wait, so a
            // short click still makes one step after 150 ms. The delay falls by 3 ms per step,
            // from 150 down to a floor of 50: step 10 waits 120 ms, and from step 34 (i = 102)
            // each step waits 50 ms.
            for (int i = 0; buttondown == true; i += 3)
            {
                await Task.Delay(150 - i < 50 ? 50 : 150 - i);
                IncreaseCounter();
            }
        }
        public async void launchDecrease()
        {
            await DecreaseWhileDown();
        }
        async Task DecreaseWhileDown()
        {
            // Same timing as IncreaseWhileDown, stepping down instead.
            for (int i = 0; buttondown == true; i += 3)
            {
                await Task.Delay(150 - i < 50 ? 50 : 150 - i);
                DecreaseCounter();
            }
        }
        /// <summary>
        /// Both arrows share one flag, so a press while a hold is already running is ignored, and
        /// the mouse-up handler ends whichever loop is active.
        /// </summary>
        bool buttondown = false;
        private void Increase_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (buttondown == false)
            {
                buttondown = true;
                launchIncrease();
            }
        }
        private void Decrease_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (buttondown == false)
            {
                buttondown = true;
                launchDecrease();
            }
        }
        /// <summary>
        /// The loop sees the cleared flag only after its current wait and step finish.
        /// </summary>
        private void Counter_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) { buttondown = false; }
        #endregion
    }
}
