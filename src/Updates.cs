/*
 * Constructing this class runs the update. It works out an Updates folder beside the executable
 * and asks the user to confirm in a message box. On Yes it creates that folder if needed, opens a
 * browser process on a download address and waits for it to exit, then starts installation.bat by
 * relative name and kills the current process.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace ArmyProject
{
    class Updates
    {
        public Updates()
        {
            CreateUpdatePath();
        }

        private void CreateUpdatePath()
        {
            string path = "";
            int index;
            try
            {
                path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                if ((index = path.IndexOf("file:\\")) >= 0)
                    path = path.Remove(index, 6);
                path += "\\Updates";
            }
            catch (Exception) {
            }
            MessageBoxResult res = MessageBox.Show("Attention l'application va fermer et récupérer la dernière version disponible.\nAssurez-vous d'avoir une connexion internet fonctionnelle.\nÉtes-vous certain de le vouloir ?",
                    "Warning Update", MessageBoxButton.YesNo, MessageBoxImage.Hand);
            if (res == MessageBoxResult.Yes)
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                Process p = Process.Start("IExplore.exe", "https://github.com/belrevia/ArmyProject-RR/archive/master.zip");
                p.WaitForExit();
                p = Process.Start("installation.bat");
                // Kill ends the application at once, without normal window closing.
                Process.GetCurrentProcess().Kill();
            }
        }
    }
}
