/*
 * Runs the main window. It loads the army data, owns the Options, History, Alarm and Update
 * windows, and shows the army list, which the user can filter and search. The constructor fetches
 * and sorts the web content before the other windows are built from it, then starts launch, whose
 * delayed task fills the alarm and update tabs after the constructor has finished. Filter names
 * are dragged between an inactive list and an active list, and each drop reruns SortArmies on
 * DisplayArmy. The window also runs its own full-screen mode, keeping the normal geometry in Info,
 * and a list of followed players.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;


namespace ArmyProject
{
    public partial class MainWindow : Window
    {
        #region variables
        /// <summary>
        /// Holds the normal-size geometry that full screen replaces and that restoring puts back.
        /// </summary>
        public class WindowInfo
        {
            public WindowInfo() { }
            public double posx;
            public double posy;
            public double height;
            public double width;
        }

        /// <summary>
        /// Signature of reload, which timer_Tick runs through the dispatcher.
        /// </summary>
        public delegate void timerTick();
        public WebContent content;
        private XMLContent XMLcontent;
        private Options Options;
        private History History;
        private Alarm Alarm;
        public Update Update;                           //Update window
        public DisplayMethods DispMet;

        public FollowingPeople People;
        //Multi benefit informations
        private bool _Display;

        public bool Display
        {
            get { return _Display; }
            set
            {
                _Display = value;
            }
        }

        private WindowInfo _Info;

        public WindowInfo Info
        {
            get { return _Info; }
            set { _Info = value; }
        }

        private bool _FullScreen;

        public bool FullScreen
        {
            get { return _FullScreen; }
            set { _FullScreen = value; }
        }


        public DispatcherTimer timer;
        private timerTick tick;
        /// <summary>
        /// Stays null until Button_Reduce creates it in silent mode. That is why
        /// NotifyAndMakeAlarms catches a NullReferenceException and MakeLinks tests for null.
        /// </summary>
        TaskBarIcon ico;

        #endregion

        /// <summary>
        /// The filter names SortArmies ignores and the ones passed to it. The drag handlers move
        /// strings between the two, and both are bound, so each list updates as items move.
        /// </summary>
        private ObservableCollection<string> sortInactiveList = new ObservableCollection<string>();
        private ObservableCollection<string> sortActiveList = new ObservableCollection<string>();

        public MainWindow()
        {
            InitializeComponent();
            TopBar.MouseLeftButtonDown += delegate { DragMove(); };               //allow drag moove
            Display = false;                                                    //show details (for army and private message)
            FullScreen = false;                                                 //window use fullscreen
            Info = new WindowInfo();                                            //save current window dimensions & position
            SaveWindowInformations();
            content = new WebContent();                                         //object allowing information transfer between classes
            XMLcontent = new XMLContent();                            //file rights to parse armies
            // The data is loaded here, before History and Alarm are built from content.SArms and
            // content.
            content.getArmySorted(content.getWebContent());                    //get army sorted by web link
            Options = new Options();                                            //Initialize option window (and load file)
            History = new History(content.SArms, content, Options.Codes);       //Initialize history of city
            History.Hide();                                                     //Hide this window for now
            Alarm = new Alarm(content);                                         //Initialize alarm list
            // NotifyAndMakeAlarms yields at its first await, so the constructor carries on and
            // sets Update and DispMet long before the 5-second delay ends and Update is read.
            launch();                                                           //create army list
            this.timer = new System.Windows.Threading.DispatcherTimer();
            this.timer.Tick += new EventHandler(timer_Tick);
            this.tick = new timerTick(reload);
            Update = new Update(this);                                          //check for updates
            DispMet = new DisplayMethods();                                     //functions that sort armylist for displaying
            Icon = BitmapFrame.Create(new Uri("pack://siteoforigin:,,,/Icons/AppIcon.ico", UriKind.RelativeOrAbsolute));

            People = new FollowingPeople();
            People.UpdateValues(DisplayPerso);
            

            // Every filter starts out inactive, so the first SortArmies call gets an empty active
            // list.
            sortInactiveList.Add("Recently updated < 2j");
            sortInactiveList.Add("Only the currently visible");
            sortInactiveList.Add("French armies only");
            sortInactiveList.Add("Ennemies only");
            sortInactiveList.Add("Ennemies");
            InactiveList.ItemsSource = sortInactiveList;
            ActiveList.ItemsSource = sortActiveList;


            ParsingLinkTxt parse = new ParsingLinkTxt();
            parse.ReadFile();
        }

        public void timer_Tick(object sender, EventArgs e)
        {
            // Runs reload synchronously on the window's dispatcher thread, which owns the UI
            // elements that launch updates.
            Dispatcher.Invoke(tick, new object[0]);
        }
        public void reload()
        {

            content.getArmySorted(content.getWebContent());
            launch();
        }
        /// <summary>
        /// Fire-and-forget async void; an exception thrown inside NotifyAndMakeAlarms is not observed by
        /// any caller.
        /// </summary>
        public async void launch() //To use if we will implement an up
        {
            await NotifyAndMakeAlarms();
        }
        private async Task NotifyAndMakeAlarms()
        {
            await Task.Delay(5000);
            if (Update.InfoPopup)
            {
                try
                {
                    ico.DisplayUpdateNotif();
                }
                catch (NullReferenceException)
                {
                }
            }
            await Task.Delay(300);
            Alarm.MakeAlarms(content.ArmiesChanged, Update, ico);
            // The MakeAlarms(WebContent, ...) overload replaces AlarmList.ItemsSource and rebuilds
            // the update tab, so this last call decides what both show.
            Alarm.MakeAlarms(content, Update, ico);
        }
        /// <summary>
        /// Keeps the size and position that restoring from full screen puts back.
        /// </summary>
        private void SaveWindowInformations()
        {
            Info.height = Height;                                           //get the dimensions
            Info.width = Width;
            Info.posx = Left;                                               //and position
            Info.posy = Top;
        }
        #region Button
        /// <summary>
        /// Info is saved only when entering full screen. A window of 800×600 at (100, 50) fills the
        /// work area at (0, 0), and a second click returns it to 800×600 at (100, 50).
        /// </summary>
        private void ButtonExtend_Click(object sender, RoutedEventArgs e)
        {
            if (false == FullScreen)
            {
                SaveWindowInformations();
                Height = System.Windows.SystemParameters.WorkArea.Height;
                Width = System.Windows.SystemParameters.WorkArea.Width;
                Left = 0;                                                   //use saved value =/= always ((0,0) - width)
                Top = 0;
                // FullScreen is set only after Left and Top change. The LocationChanged events
                // those moves raise must still see false, or Window_LocationChanged would undo the
                // enlargement at once.
                FullScreen = true;
                ImageExtend.Source = new BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/button_extend_reduce.png"));
            }
            else
            {
                // Cleared before the window moves back, for the same reason, so the restoring
                // moves are not handled as a drag in full screen.
                FullScreen = false;
                Height = Info.height;
                Width = Info.width;
                Left = Info.posx;
                Top = Info.posy;
                ImageExtend.Source = new BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/button_extend_active.png"));
            }
        }
        /// <summary>
        /// A drag while in full screen, such as through TopBar, leaves full screen and restores the
        /// saved size but keeps the new position.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if(FullScreen == true)
            {
                FullScreen = false;
                Height = Info.height;
                Width = Info.width;

                WindowState = WindowState.Minimized;                        //fix of a bug where move function not working
                WindowState = WindowState.Normal;

                ImageExtend.Source = new BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/button_extend_active.png"));
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // A maximise request becomes the custom full screen: the window is first set back to
            // Normal, then sized to the work area, which leaves out the taskbar.
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                // The geometry is saved as the extend button does, so restore goes back to it.
                if (!FullScreen) SaveWindowInformations();
                Height = System.Windows.SystemParameters.WorkArea.Height;
                Width = System.Windows.SystemParameters.WorkArea.Width;
                Left = 0;                                                   //use saved value =/= always ((0,0) - width)
                Top = 0;
                FullScreen = true;
                ImageExtend.Source = new BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/button_extend_reduce.png"));
            }
        }

        /// <summary>
        /// Closing the hidden child windows as well leaves none of them open once the main window
        /// is gone; ExitApplication repeats the same steps for callers from outside.
        /// </summary>
        private void Button_Close(object sender, RoutedEventArgs e)
        {
            Options.Close();
            History.Close();
            Alarm.Close();
            Update.Close();
            this.Close();
        }

        public void ExitApplication()
        {
            Options.Close();
            History.Close();
            Alarm.Close();
            Update.Close();
            this.Close();
        }

        /// <summary>
        /// In silent mode a TaskBarIcon is created for the window and stored in ico, and the window
        /// is hidden instead of minimised.
        /// </summary>
        private void Button_Reduce(object sender, RoutedEventArgs e)
        {
            if (Update.SilentMode == true)
            {
                ico = new TaskBarIcon(this);
                Hide();
            }
            else
            {
                this.WindowState = WindowState.Minimized;
            }
        }

        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
        }

        #endregion

        #region Binding & Filling
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The starting list comes from SortArmies with no active filter.
            DisplayArmy.ItemsSource = DispMet.SortArmies(content.SArms, content.Armies, Alarm.Options.Armies, sortActiveList);
        }
        public async void FindData(TextBox textBox)
        {
            await FindResult(textBox);
        }
        private async Task FindResult(TextBox textBox)
        {
            // Same matching as History.FindResult: a case-insensitive substring match in Name,
            // Citie, Chef or Province, where an empty box matches everything. The result is
            // grouped by country, then by province.
            var result = DispMet.GetDisplayedList().Where(item => item.Name.IndexOf(textBox.Text, 0, StringComparison.OrdinalIgnoreCase) != -1 
        || item.Citie.IndexOf(textBox.Text, 0, StringComparison.OrdinalIgnoreCase) != -1
        || item.Chef.IndexOf(textBox.Text, 0, StringComparison.OrdinalIgnoreCase) != -1
        || item.Province.IndexOf(textBox.Text, 0, StringComparison.OrdinalIgnoreCase) != -1);
            var view = (CollectionViewSource.GetDefaultView(result));
            view.GroupDescriptions.Add(new PropertyGroupDescription("Countrie"));
            view.GroupDescriptions.Add(new PropertyGroupDescription("Province"));

            DisplayArmy.ItemsSource = view;
        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every keystroke reruns the search.
            FindData(sender as TextBox);
        }
        #endregion

        #region Click Button

        private void ButtonGenerate_Click(object sender, RoutedEventArgs e)
        {
            content.SortByCitie(Options.Codes, DispMet.GetDisplayedList());
        }

        private void ButtonCodeOptions_Click(object sender, RoutedEventArgs e)
        {
            // Show throws InvalidOperationException on a window that has been closed. The catch
            // then builds a new Options, which the next click shows.
            try
            {
                Options.Show();
            }
            catch (InvalidOperationException)
            {
                Options = new Options();
            }
        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) //click  sur une armée, va permettre de voir l'historique de cette armée
        {
            Display = true;
            // The clicked panel's DataContext is the army row, and the first child Grid of its
            // template holds the History list filled below.
            ArmyDetails details = (ArmyDetails)((StackPanel)sender).DataContext;
            UIElement child = ((StackPanel)sender).Children[0];
            Grid grid = (Grid)child;
            ListBox history = (ListBox)grid.FindName("History");
            history.Items.Clear();
            // Lists every stored entry of that army; a Name that is not a key of SArms throws
            // KeyNotFoundException.
            foreach (ArmyDetails army in content.SArms[details.Name].Armies)
            {
                history.Items.Add(army);
            }
        }

        private void ButtonHistory_Click(object sender, RoutedEventArgs e)
        {
            // Same recovery as the options button: a closed History is replaced by a new one built
            // from the current data.
            try
            {
                History.Show();
            }
            catch (InvalidOperationException)
            {
                History = new History(content.SArms, content, Options.Codes);
            }
        }

        private void OpenAlarm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Alarm.Hide();
                Alarm.Show();
            }
            catch (InvalidOperationException)
            {
                Alarm = new Alarm(content);
            }
        }
        private void ButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
            Update.Hide();
            Update.Show();
        }
        private void UpdateSoft_Click(object sender, RoutedEventArgs e)
        {
            Updates updates = new Updates();
        }

        private void History_PreviewMouseWheel(object sender, MouseWheelEventArgs e) //permet de dire au programme qu'il faut retourner parrent de la listbox et non l'on fait défiler la page
        {
            // Walks up from the inner list to the ListBoxItem that holds it and raises a new
            // MouseWheel event there, so the wheel scrolls the outer list instead of stopping at
            // the inner one.
            DependencyObject dependencyObject = (ListBox)sender;
            while (!(dependencyObject is ListBoxItem))
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            var listBoxItem = dependencyObject as ListBoxItem;
            if (listBoxItem != null)
            {
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;

                eventArg.Source = sender;

                listBoxItem.RaiseEvent(eventArg);
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// The list a drag started from; ListBox_Drop removes the dragged string from this list's
        /// source.
        /// </summary>
        private ListBox dragSource = null;
        private void ListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Remember the source
            ListBox parent = (ListBox)sender;
            this.dragSource = parent;
            object data = GetDataFromListBox(this.dragSource, e.GetPosition(parent));
            if (data != null)
            {
                // DoDragDrop blocks until the drop ends, so ListBox_Drop runs while this handler
                // is still waiting.
                try
                {
                    // Do the drag and drop
                    DragDrop.DoDragDrop(parent, data, DragDropEffects.Move);
                }
                catch(NullReferenceException)
                {
                    //nothing we are not drag and droping anything
                }
                catch (InvalidOperationException)
                {
                    //drag and droping was already handled
                }
            }
        }
        /// <summary>
        /// Hit-tests the point, then climbs the visual tree until ItemFromContainer recognises a
        /// ListBoxItem. A click on the text of the item French armies only climbs from its
        /// TextBlock to that item and returns the string. Reaching the list itself, for example in
        /// the empty space below the items, returns null.
        /// </summary>
        private static object GetDataFromListBox(ListBox source, Point point)
        {
            UIElement element = source.InputHitTest(point) as UIElement;
            if (element != null)
            {
                object data = DependencyProperty.UnsetValue;
                while (data == DependencyProperty.UnsetValue)
                {
                    data = source.ItemContainerGenerator.ItemFromContainer(element);
                    if (data == DependencyProperty.UnsetValue)
                        element = VisualTreeHelper.GetParent(element) as UIElement;
                    if (element == source)
                        return null;
                }
                if (data != DependencyProperty.UnsetValue)
                    return data;
            }
            return null;
        }
        private void ListBox_Drop(object sender, DragEventArgs e)
        {
            ListBox parent = (ListBox)sender;
            if (parent == null)
            {
                parent = InactiveList;
            }
            object data = e.Data.GetData(typeof(string));
            // Only a filter name pressed in one of the two lists is moved.
            if (dragSource == null || data == null) return;
            ((System.Collections.IList)dragSource.ItemsSource).Remove(data);
            // The target list is chosen by its element name. Dropping an item back onto its own
            // list removes it and adds it again, so it moves to the end.
            if(parent.Name == "InactiveList")
            {
                sortInactiveList.Add((String)data);
            }
            else
            {
                sortActiveList.Add((String)data);
            }

            // Re-sorts the army list with the new set of active filters.
            DisplayArmy.ItemsSource = DispMet.SortArmies(content.SArms, content.Armies, Alarm.Options.Armies, sortActiveList);
        }

        private void ButtonMap_Click(object sender, RoutedEventArgs e)
        {
            List<ArmyDetails> list = new List<ArmyDetails>();

            // Keeps French armies whose first entry is 2 to 5 whole days old. 30 hours gives Days
            // 1 and is skipped, 3 days 4 hours gives Days 3 and is kept, and 6 days is skipped.
            foreach (var entry in content.SArms)
            {
                TimeSpan time = DateTime.Now - DateTime.Parse(entry.Value.Armies.First().Maj);
                if (time.Days > 1)
                {

                    if ((DateTime.Now - DateTime.Parse(entry.Value.Armies.First().Maj)).Days < 6 && entry.Value.Armies.First().Countrie == "Royaume de France")
                    { //si l'on a pas nouvelle depuis plus de 1j && donnée pas trop vieille && Si l'armée appartient au joueur
                        list.Add(entry.Value.Armies.First());
                    } 
                }
            }
            MapRenderer maprend = new MapRenderer(list);
            maprend.Show();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl control = sender as TabControl;
            TabItem item = control.SelectedItem as TabItem;
            string tabItem = ((TextBlock)item.Header).Text;
        }
        #endregion

        #region Following people
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // The Return key adds the typed player, as the add button does.
            if(e.Key == Key.Return)
            {
                AddPersosEntry();
            }
        }

        /// <summary>
        /// GetData returns null when the player-search page can't be reached; a snapshot already
        /// stored is not added twice.
        /// </summary>
        private void AddPersosEntry()
        {
            string data = People.GetData(PersoEntry.Text);
            if (data == null)
            {
                return;
            }
            // After each addition the list is rebound to a new view of all followed players.
            People.ParseData(data);

            ICollectionView view = CollectionViewSource.GetDefaultView(People.GetAllPeoples());
            DisplayPerso.ItemsSource = view;
        }

        private void PersoStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same pattern as the army panel: the History list in the item's template is refilled
            // with every stored snapshot of that player.
            FollowingPeople.PeopleDetails details = (FollowingPeople.PeopleDetails)((StackPanel)sender).DataContext;
            UIElement child = ((StackPanel)sender).Children[0];
            Grid grid = (Grid)child;
            ListBox history = (ListBox)grid.FindName("History");
            history.Items.Clear();
            foreach (FollowingPeople.PeopleDetails people in People.GetAPeople(details.Name))
            {
                history.Items.Add(people);
            }
        }
        #endregion
        private void StackPanel_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void ButtonAddPerso_Click(object sender, RoutedEventArgs e)
        {
            AddPersosEntry();
        }
    }
}
