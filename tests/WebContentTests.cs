using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace ArmyProject.Tests
{
    public class WebContentTests : StandIn
    {
        /// <summary>
        /// Builds one line in the twelve-field layout getArmySorted reads, with Chef as "Chef "
        /// plus the name, prestige 40, state "En marche", cost 300 and a closing ';' after
        /// InfoPerso.
        /// </summary>
        private static string Army(string name, string citie, string countrie, string province, string maj, string troops)
        {
            return name + ";" + citie + ";Chef " + name + ";40;" + countrie + ";" + province + ";En marche;" + maj
                + ";http://localhost/" + name + ";" + troops + ";300;Info;";
        }

        /// <summary>
        /// At 80 hours (over 2 whole days) oldMaj takes the red Sup codes and at 3 hours newMaj
        /// takes the orange Inf codes; both are fixed once per test, so every use agrees to the
        /// minute.
        /// </summary>
        private readonly string oldMaj = Ago(80);
        private readonly string newMaj = Ago(3);

        private WebContent Download()
        {
            // Undated has an empty Maj, which TryParse rejects, so only Garde and Rhin are kept.
            Serve("armies.txt", Army("Garde", "Paris", "Royaume de France", "Ile-de-France", oldMaj, "2000"),
                Army("Rhin", "Strasbourg", "Autriche", "Alsace", oldMaj, "1500"), Army("Undated", "Lyon", "Prusse", "Lyonnais", "", "900"));
            // The test folder is new, so no ./ArmiesDetails.el exists and the history starts
            // empty.
            WebContent content = new WebContent();
            // getArmySorted ends by writing ./ArmiesDetails.el, which every later WebContent in
            // the test loads.
            content.getArmySorted(content.getWebContent());
            return content;
        }

        [Fact]
        public void FirstDownloadFillsTheHistory()
        {
            WebContent content = Download();

            Assert.Equal(new[] { "Garde", "Rhin" }, content.SArms.Keys.OrderBy(x => x));
            ArmyDetails garde = content.SArms["Garde"].Armies.Single();
            Assert.Equal(new[] { "Garde", "Paris", "Chef Garde", "40", "Royaume de France", "Ile-de-France", "En marche", oldMaj,
                "http://localhost/Garde", "2000", "300", "Info" },
                new[] { garde.Name, garde.Citie, garde.Chef, garde.Prestige, garde.Countrie, garde.Province, garde.State, garde.Maj,
                garde.Link, garde.Troops, garde.Cout, garde.InfoPerso });
            Assert.Equal(2, content.Armies.Count);
            // Villes is distinct and sorted, taken from each army's newest report.
            Assert.Equal(new[] { "Paris", "Strasbourg" }, content.Villes);
            // An army's first report is not counted as a move.
            Assert.Empty(content.ArmiesChanged);
        }

        [Fact]
        public void SecondDownloadKeepsEveryReportAndNamesTheArmiesThatMoved()
        {
            // Leaves on disk Garde in Paris and Rhin in Strasbourg, both at oldMaj.
            Download();
            Serve("armies.txt", Army("Garde", "Reims", "Royaume de France", "Champagne", newMaj, "1900"),
                Army("Rhin", "Strasbourg", "Autriche", "Alsace", newMaj, "1400"));
            WebContent content = new WebContent();
            content.getArmySorted(content.getWebContent());
            // Both armies have new reports, but only Garde changed city, Paris to Reims.
            Assert.Equal(new[] { "Garde" }, content.ArmiesChanged);
            content.getArmySorted(content.getWebContent());

            Assert.Equal(new[] { newMaj, oldMaj }, content.SArms["Garde"].Armies.Select(x => x.Maj));
            Assert.Equal(new[] { "1400", "1500" }, content.SArms["Rhin"].Armies.Select(x => x.Troops));
            // Reading the file back gives the same newest-first order.
            WebContent reloaded = new WebContent();
            Assert.Equal(new[] { "Reims", "Paris" }, reloaded.SArms["Garde"].Armies.Select(x => x.Citie));
            Assert.Equal(2, reloaded.SArms["Rhin"].Armies.Count);
        }

        [Fact]
        public void SiteDownGivesNullAndKeepsTheHistory()
        {
            WebContent content = Download();
            // Stopping the listener makes the next download fail.
            Site.Stop();

            string data = content.getWebContent();
            // With null data getArmySorted returns before touching the lists or the file.
            content.getArmySorted(data);

            Assert.Null(data);
            Assert.Equal(2, content.SArms.Count);
            Assert.Equal(2, new WebContent().SArms.Count);
        }

        private static Dictionary<string, string> Codes(string checkMajColor)
        {
            // Every key SortByCitie, WriteHistory and MajCode look up; a missing one would throw.
            // The empty normal-text codes make each army line start with its name.
            return new Dictionary<string, string>
            {
                { "CheckMajColor", checkMajColor }, { "OpenSupMajCode", "[color=red]" }, { "CloseSupMajCode", "[/color]" },
                { "OpenInfMajCode", "[color=orange]" }, { "CloseInfMajCode", "[/color]" }, { "OpenNormalText", "" },
                { "CloseNormalText", "" }, { "OpenCityText", "[i][b]" }, { "CloseCityText", "[/b][/i]" },
                { "OpenProvinceText", "[b][color=darkred]" }, { "CloseProvinceText", "[/color][/b]" }
            };
        }

        [Fact]
        public void SortByCitieGroupsByProvinceThenCity()
        {
            List<ArmyDetails> armies = new List<ArmyDetails>
            {
                new ArmyDetails { Name = "B", Chef = "Bob", Troops = "10", Province = "Normandie", Citie = "Rouen", Maj = newMaj },
                new ArmyDetails { Name = "A", Chef = "Ann", Troops = "20", Province = "Champagne", Citie = "Reims", Maj = oldMaj },
                new ArmyDetails { Name = "C", Chef = "Cid", Troops = "30", Province = "Normandie", Citie = "Caen", Maj = oldMaj },
                new ArmyDetails { Name = "D", Chef = "Dan", Troops = "40", Province = "Normandie", Citie = "Rouen", Maj = oldMaj },
            };
            // SortByCitie uses only the list it is given, not the history.
            WebContent content = new WebContent();

            content.SortByCitie(Codes("true"), armies);
            // Provinces, then cities, come out sorted, while B stays before D in Rouen as in the
            // input.
            Assert.Equal(new[]
            {
                "[b][color=darkred]Champagne[/color][/b]",
                "[i][b]Reims[/b][/i]",
                "A - Ann - 20 [color=red]" + oldMaj + "[/color]",
                "[b][color=darkred]Normandie[/color][/b]",
                "[i][b]Caen[/b][/i]",
                "C - Cid - 30 [color=red]" + oldMaj + "[/color]",
                "[i][b]Rouen[/b][/i]",
                "B - Bob - 10 [color=orange]" + newMaj + "[/color]",
                "D - Dan - 40 [color=red]" + oldMaj + "[/color]",
            }, File.ReadAllLines("ArmiesByCitie.txt"));

            // With "false" the Maj is written bare, without colour codes.
            content.SortByCitie(Codes("false"), armies);
            Assert.Contains("B - Bob - 10 " + newMaj, File.ReadAllLines("ArmiesByCitie.txt"));
        }

        [Fact]
        public void WriteInFileWritesTheHistoryNewestFirst()
        {
            Download();
            // This download brings only Garde, now in Reims.
            Serve("armies.txt", Army("Garde", "Reims", "Royaume de France", "Champagne", newMaj, "1900"));
            WebContent content = new WebContent();
            content.getArmySorted(content.getWebContent());
            // Each block is the army name in province codes, then one line per report with Maj,
            // city and troops.
            string[] garde =
            {
                "[b][color=darkred]Garde[/color][/b]",
                "[color=orange]" + newMaj + "[/color] [i][b]Reims[/b][/i] 1900",
                "[color=red]" + oldMaj + "[/color] [i][b]Paris[/b][/i] 2000",
            };

            content.WriteInFile(content.SArms["Garde"], Codes("true"));
            Assert.Equal(garde, File.ReadAllLines("ArmiesHistory.txt"));

            // Armies come in name order by TextComparer; Rhin's block has its single oldMaj
            // report.
            content.WriteInFile(content.SArms, Codes("true"));
            Assert.Equal(garde.Concat(new[]
            {
                "[b][color=darkred]Rhin[/color][/b]",
                "[color=red]" + oldMaj + "[/color] [i][b]Strasbourg[/b][/i] 1500",
            }), File.ReadAllLines("ArmiesHistory.txt"));
        }
    }
}
