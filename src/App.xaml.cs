using System;
using System.Windows;

namespace ArmyProject
{
    /// <summary>
    /// Logique d'interaction pour App.xaml
    /// </summary>
    public partial class App : Application
    {
        [STAThread]
        public static void Main()
        {
			// The program keeps its files beside the exe, wherever it is started from.
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			// Passing true to Show closes the splash automatically once the app finishes loading.
			SplashScreen splashScreen = new SplashScreen("resources/roseedition.png");
			splashScreen.Show(true);

			App app = new App();
			app.InitializeComponent();
			app.Run();
        }
    }
}
