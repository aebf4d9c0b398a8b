using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace ArmyProject
{
    public partial class TaskBarIcon : Window
    {
        MainWindow _Window = null;
        public TaskBarIcon(MainWindow window)
        {
            InitializeComponent();
            MyNotification.Icon = ArmyProject.Properties.Resources.AppIcon;
            // This window is never shown, so the tray icon is created here rather than on Loaded.
            MyNotification.ForceCreate(false);
            _Window = window;
        }

        /// <summary>
        /// Disposing the tray icon here removes it from the notification area when this window
        /// closes.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            MyNotification.Dispose();
            base.OnClosing(e);
        }

        /// <summary>
        /// Restores the main window and closes this one, so a new TaskBarIcon is needed for the
        /// next minimize.
        /// </summary>
        private void display_Click(object sender, RoutedEventArgs e)
        {
            _Window.Show();
            _Window.WindowState = WindowState.Normal;
            this.Close();
        }

        private void close_Click(object sender, RoutedEventArgs e)
        {
            _Window.ExitApplication();
            // This window was never shown but still counts as open, so it is closed too for the program to end.
            this.Close();
        }

        public void DisplayPopupNotif()
        {
            UpdateBalloon balloon = new UpdateBalloon();
            balloon.BalloonText = "Warning !";
            MyNotification.ShowCustomBalloon(balloon, PopupAnimation.Slide, 5000);
        }

        public void DisplayUpdateNotif()
        {
            UpdateBalloon balloon = new UpdateBalloon();
            // HH is the 24-hour clock, so 15:30 shows as 15:30.
            balloon.BalloonText = DateTime.Now.ToString("dd-MM-yyyy HH:mm");
            MyNotification.ShowCustomBalloon(balloon, PopupAnimation.Slide, 5000);
        }
    }
}
