/*
 * Shows a notification balloon for H.NotifyIcon's TaskbarIcon, with bindable text held in the
 * BalloonText dependency property. Hovering restarts the icon's close timer, and the close image
 * asks the icon to close the balloon. Once closing has begun, hovering no longer delays it. When
 * the fade-out completes, the hosting popup is closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
namespace ArmyProject
{
    public partial class UpdateBalloon : UserControl
    {
        public static readonly System.Windows.DependencyProperty BalloonTextProperty =
            System.Windows.DependencyProperty.Register("BalloonText", typeof(string),
                typeof(UpdateBalloon), new System.Windows.FrameworkPropertyMetadata(""));

        private bool isClosing = false;

        public UpdateBalloon()
        {
            this.InitializeComponent();
            H.NotifyIcon.TaskbarIcon.AddBalloonClosingHandler(this, OnBalloonClosing);
        }

        /// <summary>
        /// Marks the icon's closing event handled and sets isClosing, so grid_MouseEnter stops
        /// resetting the close timer from then on.
        /// </summary>
        private void OnBalloonClosing(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            isClosing = true;
        }

        public string BalloonText
        {
            get
            {
                return (string)GetValue(BalloonTextProperty);
            }
            set
            {
                SetValue(BalloonTextProperty, value);
            }
        }
        private void imgClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var taskbarIcon = H.NotifyIcon.TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon.CloseBalloon();
        }
        private void grid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (isClosing) return;
            var taskbarIcon = H.NotifyIcon.TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon.ResetBalloonCloseTimer();
        }
        private void OnFadeOutCompleted(object sender, EventArgs e)
        {
            // Requires the control to sit directly inside a Popup; any other parent makes this
            // cast throw.
            System.Windows.Controls.Primitives.Popup pp = (System.Windows.Controls.Primitives.Popup)this.Parent;
            pp.IsOpen = false;
        }
    }
}
