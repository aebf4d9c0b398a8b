/*
 * Builds the alarm window's rows from the loaded armies and drives the window's bell images and
 * banner text. MakeAlarms turns the first entry of each army into an AlarmDetails row that shows
 * the entry's age. It binds those rows to AlarmList and only then asks the Update window to copy
 * them into its link tab, which reads AlarmList.Items. The other handlers swap images, counts and
 * visibility on clicks, mouse movement and state changes. A row is marked by editing its
 * AlarmDetails and refreshing its binding by hand.
 */
using System;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq.Expressions;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using H.NotifyIcon;

namespace ArmyProject
{
    public partial class Alarm : Window
    {
        /// <summary>
        /// Supplies the town list that VilleBox shows once the window has loaded.
        /// </summary>
        private WebContent _content;
        /// <summary>
        /// The two row colours: a row takes one of them as its Background and the other one's hex
        /// value as its Parchment.
        /// </summary>
        private Color classicGreen = (Color)ColorConverter.ConvertFromString("#311907");
        private Color classicRed = (Color)ColorConverter.ConvertFromString("#4e2105");
        /// <summary>
        /// Records which colour Config_Click last gave AlarmList, so that each click alternates
        /// between red and green.
        /// </summary>
        private bool _isRed;

        /// <summary>
        /// The rows are rebuilt from scratch on every call, so a later call replaces the earlier
        /// alarms instead of adding to them.
        /// </summary>
        public void MakeAlarms(WebContent content, Update update, TaskBarIcon ico)
        {
            ObservableCollection<AlarmDetails> list = new ObservableCollection<AlarmDetails>();
            //Be sure our serializableArm doesn't change when program run
            foreach (var entry in content.SArms)
            {
                //HoldedLeave - WithOne
                if (Options.LeaveEnable)
                {
                    int hour = 0;
                    int min = 0;
                    // The age is the whole number of hours, days included, and the minutes.
                    TimeSpan span = DateTime.Now - DateTime.Parse(entry.Value.Armies.First().Maj);
                    // (int)TotalHours keeps every whole hour, days included. An age of 1 day 2 h
                    // 15 min gives TotalHours 26.25, so the text reads 26h 15m; under one hour,
                    // hour is 0 and only the minutes count. DateTime.Parse throws on text it
                    // cannot read as a date, and First throws when an army has no entries.
                    if ((int)span.TotalHours == 0)
                    {
                        hour = 0;
                        min = span.Minutes;
                    }
                    else
                    {
                        hour = (int)span.TotalHours;
                        min = span.Minutes;
                    }
                    // An army with no Troops text gets the classicGreen background and the #4e2105
                    // parchment, while an army with troops gets the opposite pair.
                    if (string.IsNullOrEmpty(entry.Value.Armies.First().Troops))
                    {
                        list.Add(new AlarmDetails
                        {
                            Nom = entry.Key,
                            Cout = entry.Value.Armies.First().Cout,
                            Description = "La dernière maj de cette armée est vielle de : " + hour + "h " + min + "m",
                            Troops = entry.Value.Armies.First().Troops,
                            link = entry.Value.Armies.First().Link,
                            Background = (Brush)new BrushConverter().ConvertFromString(classicGreen.ToString()),
                            Parchment = "#4e2105"
                        });
                    }
                    else
                    {
                        list.Add(new AlarmDetails//auto witness 
                        {
                            Nom = entry.Key,
                            Cout = entry.Value.Armies.First().Cout,
                            Description = "La dernière maj de cette armée est vielle de : " + hour + "h " + min + "m",
                            Troops = entry.Value.Armies.First().Troops,
                            link = entry.Value.Armies.First().Link,
                            Background = (Brush)new BrushConverter().ConvertFromString(classicRed.ToString()),
                            Parchment = "#311907"
                        });
                    }
                }
            }
            // ItemsSource has to be set before MakeLinks runs, because MakeLinks builds the update
            // tab from AlarmList.Items. With LeaveEnable off the list is empty, and so is that
            // tab.
            AlarmList.ItemsSource = list;
            update.MakeLinks(this, ico);
        }

        /// <summary>
        /// Switches the bell to its raised state and shows how many rows AlarmList holds.
        /// </summary>
        private void AlarmUpShow()
        {
            ImageAlarmBg.Source = new BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/AlarmUpIsActive_Bg.png"));
                
            ImageAlarmButton.Source = new BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/Alarm_Bell.png"));
            AlarmCount.Visibility = Visibility.Visible;
            AlarmCount.Content = AlarmList.Items.Count.ToString();
        }


        /// <summary>
        /// The raised bell appears only when there are rows, but the count label is written either
        /// way.
        /// </summary>
        private void Alarm_StateChanged(object sender, EventArgs e)
        {
            if (AlarmList.Items.Count > 0)
            {
                AlarmUpShow();
            }
            AlarmCount.Content = AlarmList.Items.Count;
        }

        private void ConfigAlarm_Loaded(object sender, RoutedEventArgs e)
        {
            VilleBox.ItemsSource = _content.Villes;
        }
        private void ClearAlarm()
        {
            AlarmList.Items.Clear();
        }
        /// <summary>
        /// Brings the window back as a normal window and hides the count badge that AlarmUpShow
        /// makes visible.
        /// </summary>
        private void ShowAlarm()
        {
            this.Visibility = Visibility.Visible;
            AlarmCount.Visibility = Visibility.Hidden;
            WindowState = System.Windows.WindowState.Normal;
        }

        private void HideAlarm()
        {
            AlarmUpButton.Source = new BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/Alarm_RingingButton.png"));
            this.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// AlarmDetails raises no change notifications, so the row reads its background again.
        /// </summary>
        private void AlarmList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is the row's Grid, and its DataContext is the AlarmDetails bound to that
            // row.
            AlarmDetails details = (AlarmDetails)((Grid)sender).DataContext;
            details.Parchment = "#311907";
            details.Background = Brushes.LightGray;
            ((Grid)sender).GetBindingExpression(Grid.BackgroundProperty).UpdateTarget();
        }

        /// <summary>
        /// Hiding instead of closing keeps this instance usable: MainWindow shows the same object
        /// again, and WPF refuses Show on a closed window.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            AlarmUpButton.Source = new BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/Alarm_RingingButton.png"));
            Hide();
        }

        private void Run_Click(object sender, RoutedEventArgs e)
        {
            ImageRed.Source = new BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/Alarm_StyleMap_BellIsRunning.png"));
            Banner.Content = "Votre bell fonctione :D";
        }
        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            ImageRed.Source = new BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/Alarm_StyleMap_BellIsClosed.png"));
            Banner.Content = "Votre bell est fermée x_x";
        }

        private void ImageRed_MouseEnter(object sender, MouseEventArgs e)
        {
            ImageRed.Source = new BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/Alarm_StyleMap_BellIsActive.png"));
            Banner.Content = "Pensez à vérifier votre bell x)";
        }

        /// <summary>
        /// Leaving the image always restores the closed state, even after Run_Click has set the
        /// running image.
        /// </summary>
        private void ImageRed_MouseLeave(object sender, MouseEventArgs e)
        {
            ImageRed.Source = new BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/Alarm_StyleMap_BellIsClosed.png"));
            Banner.Content = "Votre bell est fermée x_x";
        }
        [STAThread]
        private void Config_Click(object sender, RoutedEventArgs e) //NOT USED - Put options in options y
        {
                if(_isRed == false)
                {
                    AlarmList.Background = Brushes.Red;
                _isRed = true;
                }
            else
            {
                AlarmList.Background = Brushes.Green;
                _isRed = false;
            }

        }
    }
}
