using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace ArmyProject
{
    /// <summary>
    /// The army data: downloads the army list from the army site and keeps every report of every
    /// army, newest first, in ./ArmiesDetails.el.
    /// </summary>
    public class WebContent
    {
        /// <summary>
        /// Every army ever seen, by name; Armies[0] of each is its newest report.
        /// </summary>
        public Dictionary<string, SerializableArm> SArms { get; set; }
        /// <summary>
        /// The reports of the last download.
        /// </summary>
        public List<ArmyDetails> Armies { get; set; }
        /// <summary>
        /// Armies whose last download brought a report in another city than their previous one.
        /// </summary>
        public List<string> ArmiesChanged { get; set; }
        /// <summary>
        /// The cities where the known armies were last seen.
        /// </summary>
        public List<string> Villes
        {
            get { return SArms.Values.Select(x => x.Armies[0].Citie).Distinct().OrderBy(x => x).ToList(); }
        }

        public WebContent()
        {
            SArms = new Dictionary<string, SerializableArm>();
            Armies = new List<ArmyDetails>();
            ArmiesChanged = new List<string>();
            if (File.Exists("./ArmiesDetails.el"))
            {
                using (Stream stream = File.Open("./ArmiesDetails.el", FileMode.Open))
                {
                    SArms = (Dictionary<string, SerializableArm>)new BinaryFormatter().Deserialize(stream);
                }
            }
        }

        /// <summary>
        /// Downloads the army list from the ArmiesUrl setting; null when the site can't be reached.
        /// </summary>
        public string getWebContent()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    return client.DownloadString(ConfigurationManager.AppSettings["ArmiesUrl"]);
                }
            }
            catch (WebException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the army list, one army a line:
        /// Name;Citie;Chef;Prestige;Countrie;Province;State;Maj;Link;Troops;Cout;InfoPerso;
        /// and adds each new report with a readable Maj to the history.
        /// </summary>
        public void getArmySorted(string data)
        {
            if (data == null)
            {
                return;
            }
            Armies = new List<ArmyDetails>();
            ArmiesChanged = new List<string>();
            foreach (string line in data.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                TextReader reader = new TextReader(line);
                ArmyDetails army = new ArmyDetails
                {
                    Name = ReadField(reader),
                    Citie = ReadField(reader),
                    Chef = ReadField(reader),
                    Prestige = ReadField(reader),
                    Countrie = ReadField(reader),
                    Province = ReadField(reader),
                    State = ReadField(reader),
                    Maj = ReadField(reader),
                    Link = ReadField(reader),
                    Troops = ReadField(reader),
                    Cout = ReadField(reader),
                    InfoPerso = ReadField(reader)
                };
                // Every view of the armies reads Maj as a date, so a report without one is not kept.
                DateTime maj;
                if (!DateTime.TryParse(army.Maj, out maj))
                {
                    continue;
                }
                Armies.Add(army);
                SerializableArm history;
                if (!SArms.TryGetValue(army.Name, out history))
                {
                    SArms[army.Name] = new SerializableArm(army);
                    continue;
                }
                if (history.Armies.Any(x => x.Maj == army.Maj))
                {
                    continue;
                }
                if (history.Armies[0].Citie != army.Citie)
                {
                    ArmiesChanged.Add(army.Name);
                }
                history.Armies.Insert(0, army);
            }
            using (Stream stream = File.Open("./ArmiesDetails.el", FileMode.Create))
            {
                new BinaryFormatter().Serialize(stream, SArms);
            }
        }

        private static string ReadField(TextReader reader)
        {
            string field = reader.ReadUntil(";");
            reader.Index++;
            return field;
        }

        /// <summary>
        /// Writes ./ArmiesByCitie.txt: the armies by province, then by city, with the codes.
        /// </summary>
        public void SortByCitie(Dictionary<string, string> codes, List<ArmyDetails> armies)
        {
            StringBuilder text = new StringBuilder();
            foreach (var province in armies.GroupBy(x => x.Province).OrderBy(x => x.Key))
            {
                text.AppendLine(codes["OpenProvinceText"] + province.Key + codes["CloseProvinceText"]);
                foreach (var citie in province.GroupBy(x => x.Citie).OrderBy(x => x.Key))
                {
                    text.AppendLine(codes["OpenCityText"] + citie.Key + codes["CloseCityText"]);
                    foreach (ArmyDetails army in citie)
                    {
                        text.AppendLine(codes["OpenNormalText"] + army.Name + " - " + army.Chef + " - " + army.Troops
                            + codes["CloseNormalText"] + " " + MajCode(army.Maj, codes));
                    }
                }
            }
            File.WriteAllText("./ArmiesByCitie.txt", text.ToString());
        }

        /// <summary>
        /// Writes ./ArmiesHistory.txt: every report of the army, newest first.
        /// </summary>
        public void WriteInFile(SerializableArm arm, Dictionary<string, string> codes)
        {
            StringBuilder text = new StringBuilder();
            WriteHistory(text, arm, codes);
            File.WriteAllText("./ArmiesHistory.txt", text.ToString());
        }

        /// <summary>
        /// Writes ./ArmiesHistory.txt: the history of every army, by name.
        /// </summary>
        public void WriteInFile(Dictionary<string, SerializableArm> arms, Dictionary<string, string> codes)
        {
            StringBuilder text = new StringBuilder();
            foreach (string name in arms.Keys.OrderBy(x => x, new TextComparer()))
            {
                WriteHistory(text, arms[name], codes);
            }
            File.WriteAllText("./ArmiesHistory.txt", text.ToString());
        }

        private void WriteHistory(StringBuilder text, SerializableArm arm, Dictionary<string, string> codes)
        {
            text.AppendLine(codes["OpenProvinceText"] + arm.Armies[0].Name + codes["CloseProvinceText"]);
            foreach (ArmyDetails army in arm.Armies)
            {
                text.AppendLine(MajCode(army.Maj, codes) + " " + codes["OpenCityText"] + army.Citie + codes["CloseCityText"]
                    + " " + codes["OpenNormalText"] + army.Troops + codes["CloseNormalText"]);
            }
        }

        /// <summary>
        /// With "Maj color" on, a report under 2 whole days old takes the Inf. Maj codes and an
        /// older one the Sup. Maj codes, the rule of the "Recently updated &lt; 2j" filter.
        /// </summary>
        private string MajCode(string maj, Dictionary<string, string> codes)
        {
            if (codes["CheckMajColor"] != "true")
            {
                return maj;
            }
            if ((DateTime.Now - DateTime.Parse(maj)).Days < 2)
            {
                return codes["OpenInfMajCode"] + maj + codes["CloseInfMajCode"];
            }
            return codes["OpenSupMajCode"] + maj + codes["CloseSupMajCode"];
        }
    }
}
