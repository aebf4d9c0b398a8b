using System;
using System.Reflection;
using Microsoft.Win32;

namespace ArmyProject
{
    class WriteOnRegister
    {
        RegistryKey rkApp = Registry.CurrentUser.OpenSubKey
            ("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
        public WriteOnRegister()
        {
        }
        /// <summary>
        /// Writes the Run entry only when absent, so a moved executable keeps its old path until
        /// the entry is removed.
        /// </summary>
        public void SetRegistery(bool value)
        {
            if (value && rkApp.GetValue("ArmyProject") == null)
            {
                // Determine the path of the current application dynamically
                string codeBaseExePath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBaseExePath);
                // The URI path is "/C:/App/a.exe"; the slash before the drive letter is dropped.
                string path = Uri.UnescapeDataString(uri.Path).TrimStart('/');
                int x;
                // Only the first "EXE" is lowercased, e.g. "C:/App/ARMY.EXE" becomes
                // "C:/App/ARMY.exe".
                if ((x = path.IndexOf("EXE")) >= 0)
                    path = path.Remove(x, 3).Insert(x, "exe");
                // Turns URI slashes into Windows separators, e.g. "C:/App/a.exe" becomes
                // "C:\App\a.exe".
                while ((x = path.IndexOf("/")) >= 0)
                    path = path.Remove(x, 1).Insert(x, "\\");

                // Write the value that will launch the application for the current user at startup
                // In this case the application path is written to the registry
                rkApp.SetValue("ArmyProject", path);
            }
            if (!value && rkApp.GetValue("ArmyProject") != null)
            {
                rkApp.DeleteValue("ArmyProject", false);
            }
        }
    }
}
