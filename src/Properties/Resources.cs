using System.Drawing;
using System.IO;
using System.Reflection;

namespace ArmyProject.Properties
{
    /// <summary>
    /// The program's embedded files: the city graph, the alarm sound and the tray icon.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The city graph that ParsingLinkTxt reads: a header line, then "n;cityA;cityB;distance" rows.
        /// </summary>
        internal static string Link
        {
            get
            {
                using (StreamReader reader = new StreamReader(Open("Link.txt")))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        internal static Stream Ringtone
        {
            get { return Open("Ringtone.wav"); }
        }

        internal static Icon AppIcon
        {
            get { return new Icon(Open("AppIcon.ico")); }
        }

        private static Stream Open(string name)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
        }
    }
}
