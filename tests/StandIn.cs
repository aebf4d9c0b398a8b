using System;
using System.Configuration;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArmyProject.Tests
{
    /// <summary>
    /// Runs each test in a folder of its own, as the program's working folder, with the stand-in site
    /// started on that folder at the address App.config gives.
    /// </summary>
    public abstract class StandIn : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "armyproject-" + Guid.NewGuid().ToString("N"));
        protected readonly StandInSite.Site Site;
        private readonly string previous = Directory.GetCurrentDirectory();

        protected StandIn()
        {
            Directory.CreateDirectory(Folder);
            Directory.SetCurrentDirectory(Folder);
            Site = new StandInSite.Site(Folder, new Uri(ConfigurationManager.AppSettings["ArmiesUrl"]).Port);
            Site.Start();
        }

        protected void Serve(string file, params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Folder, file), lines, Encoding.UTF8);
        }

        protected static string Ago(double hours)
        {
            return DateTime.Now.AddHours(-hours).ToString("yyyy-MM-dd HH:mm");
        }

        public void Dispose()
        {
            Site.Stop();
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(Folder, true);
        }
    }
}
