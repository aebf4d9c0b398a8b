using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Windows.Controls;
using System.Windows.Data;
using System.Runtime.Serialization;

namespace ArmyProject
{
    /// <summary>
    /// Keeps a dated history of each followed player, keyed by nickname, loaded from and saved to
    /// PersosDetails.el in the working directory.
    /// </summary>
    public class FollowingPeople
    {
        /// <summary>
        /// Dicitonnaire qui contient les informations sur les joueurs. La clé de ce dictionnaire est le pseudonyme du joueur, et la valeur est une liste contenant les informations à la date de MAJ pour un joueur donné.
        /// </summary>
        private Dictionary<string, List<PeopleDetails>> Peoples;

        /// <summary>
        /// Constructeur de la classe FollowingPeople.
        /// </summary>
        public FollowingPeople()
        {
            this.Peoples = new Dictionary<string, List<PeopleDetails>>();
            // The loaded dictionary replaces the empty one just created; it stays only if
            // Deserialize fails in a way it does not catch.
            this.Deserialize();
        }

        /// <summary>
        /// Destructeur de la classe FollowingPeople.
        /// </summary>
        ~FollowingPeople()
        {
            // ParseData saves each new snapshot as it comes, so this last save loses nothing when
            // the file can't be written now. FileMode.Create truncates the previous file.
            try
            {
                this.Serialize();
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Méthode appellée pour la mise à jour des informations des joueurs auxquels on s'intéresse.
        /// </summary>
        public void UpdateValues(ListBox list)
        {
            // ParseData may add a key when the page gives another name, so a copy is walked.
            foreach (KeyValuePair<string, List<PeopleDetails>> pair in this.Peoples.ToList())
            {
                ParseData(this.GetData(pair.Key));
            }
            // The view wraps a new list built on each call, so the ListBox shows only the latest
            // entry per player.
            var groups = System.Windows.Data.CollectionViewSource.GetDefaultView(GetAllPeoples());
            list.ItemsSource = groups;
        }

        /// <summary>
        /// Méthode appellée pour la sérialisation des informations concernant les joueurs.
        /// </summary>
        private void Serialize()
        {
            Stream stream = File.Open("./PersosDetails.el", FileMode.Create);
            DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, List<PeopleDetails>>));
            serializer.WriteObject(stream, this.Peoples);
            stream.Close();
        }

        /// <summary>
        /// Méthode appellée pour la désérialisation des informations concernant les joueurs.
        /// </summary>
        private void Deserialize()
        {
            this.Peoples = null;
            try
            {
                using (Stream stream = File.Open("./PersosDetails.el", FileMode.Open))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, List<PeopleDetails>>));
                    this.Peoples = (Dictionary<string, List<PeopleDetails>>)serializer.ReadObject(stream);
                }
            }
            catch (FileNotFoundException)
            {
                // A missing file means no history yet, so followed players start empty.
                this.Peoples = new Dictionary<string, List<PeopleDetails>>();
            }
            catch (SerializationException)
            {
                // An unreadable file is treated the same as a missing one; its history is replaced
                // at the next save.
                this.Peoples = new Dictionary<string, List<PeopleDetails>>();
            }
        }

        /// <summary>
        /// Méthode appellée pour la récupération des informations d'un joueur donné, à partir du site de recherche.
        /// </summary>
        public string GetData(string name)
        {
            try
            {
                WebRequest req = WebRequest.Create(ConfigurationManager.AppSettings["PlayersSearchUrl"]);
                req.Method = "POST";
                string postData = "Perso=" + WebUtility.UrlEncode(name) + "&ordre=&Page=1";
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                byte[] byteArray = encoding.GetBytes(postData);
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = byteArray.Length;
                Stream newStream = req.GetRequestStream();
                newStream.Write(byteArray, 0, byteArray.Length);
                newStream.Close();

                WebResponse response = req.GetResponse();
                Console.WriteLine(((HttpWebResponse)response).StatusDescription);
                newStream = response.GetResponseStream();
                StreamReader sr = new StreamReader(newStream);
                string result = sr.ReadToEnd();
                sr.Close();
                newStream.Close();
                response.Close();

                return result;
            }
            catch (WebException)
            {
                // Network failures give null, which ParseData ignores, so one unreachable lookup
                // does not stop the loop in UpdateValues.
                return null;
            }
        }

        /// <summary>
        /// Méthode appellé pour lire les données renvoyées par la méthode GetData.
        /// </summary>
        public void ParseData(string data)
        {
            if (data == null) return;

            int take1 = data.IndexOf("javascript:popupPerso('");
            int take2 = 0;
            try
            {
                // When the marker is absent take1 is -1, and IndexOf with a negative start throws,
                // which ends parsing here.
                take2 = data.IndexOf(">", take1) + 1;
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            } // Pas toujours pratique... ça t'arrange pour les cas où le joueur cherché existe pas.

            // take2 now points just past the '>' that opens the name link.
            string name = this.ParseName(data, ref take2);
            if (name == "Erasme")
            { // On vire le post de quand le joueur existe pas.
                return;
            }
            // Entries are filed under the name read from the page, not the name that was searched
            // for.
            if (!this.Peoples.ContainsKey(name))
            {
                this.Peoples[name] = new List<PeopleDetails>();
            }

            // Adding 4, the length of "<td>", leaves take2 on the first character of the country
            // cell.
            take2 = data.IndexOf("<td>", take2) + 4;

            // The parsers must run in this order, since each one moves take2 to where the next
            // cell starts.
            PeopleDetails details = new PeopleDetails()
            {
                Name = name,
                Country = this.ParseNext(data, ref take2),
                ProvinceHab = this.ParseNext(data, ref take2),
                CityHab = this.ParseNext(data, ref take2),
                State = this.ParseNext(data, ref take2),
                Level = this.ParseNext2(data, ref take2),
                Reputation = this.ParseNext2(data, ref take2),
                Ecus = this.ParseNext2(data, ref take2),
                CitySaw = this.ParseNext3(data, ref take2),
            };
            details.Maj = this.ParseNext(data, ref take2);
            // The first "à" is removed so that DateTime.Parse can read the date in the sort below.
            details.Maj = details.Maj.Remove(details.Maj.IndexOf("à"), 1);

            // An entry with the same update date is the same snapshot, so it is not stored twice.
            foreach (PeopleDetails item in this.Peoples[name])
            {
                if (item.Maj == details.Maj) return;
            }

            this.Peoples[name].Add(details);

            // Sorts newest first, so First() in GetAllPeoples returns the latest entry. Each Maj
            // must parse as a date, read as the French page writes it whatever the culture.
            CultureInfo page = CultureInfo.GetCultureInfo("fr-FR");
            this.Peoples[name].Sort((a, b) => DateTime.Parse(b.Maj, page).CompareTo(DateTime.Parse(a.Maj, page)));
            this.Serialize();
        }

        /// <summary>
        /// Méthode permettant de lire à un endroit précis du récupérateur d'informations le nom du joueur.
        /// </summary>
        public string ParseName(string data, ref int index)
        {
            string name = "";
            int end = data.IndexOf("</a>", index);
            // If "</a>" is not found, end is -1 and the result is an empty name.
            while (index < end)
            {
                name += data[index];
                index++;
            }
            return name;
        }

        /// <summary>
        /// Méthode permettant de lire à partir de l'index du récupérateur d'informations en cours.
        /// </summary>
        public string ParseNext(string data, ref int index)
        {
            string info = "";
            int end = data.IndexOf("</td>", index);
            while (index < end)
            {
                info += data[index];
                index++;
            }
            // Skips 9 characters, the length of "</td>" (5) plus "<td>" (4), landing on the next
            // cell's content.
            index += 9;

            return info;
        }

        /// <summary>
        /// Méthode permettant de lire à partir d'un index modifié.
        /// </summary>
        public string ParseNext2(string data, ref int index)
        {
            // Skips 14 characters of markup that sit before this kind of value.
            index += 14;

            string info = "";
            int end = data.IndexOf("</td>", index);
            while (index < end)
            {
                info += data[index];
                index++;
            }
            index += 9;

            return info;
        }

        /// <summary>
        /// Méthode permettant de lire à partir d'un index modifié.
        /// </summary>
        public string ParseNext3(string data, ref int index)
        {
            string info = "";

            // Each +1 steps past the current "td>" match so the next search finds a later one.
            // Five of these skip five tags.
            index = data.IndexOf("td>", index) + 1;
            index = data.IndexOf("td>", index) + 1;
            index = data.IndexOf("td>", index) + 1;
            index = data.IndexOf("td>", index) + 1;
            index = data.IndexOf("td>", index) + 1;
            // The +3 moves past the sixth "td>" so reading starts at the cell content.
            index = data.IndexOf("td>", index) + 3;

            int end = data.IndexOf("</td>", index);
            while (index < end)
            {
                info += data[index];
                index++;
            }
            index += 9;

            return info;
        }

        /// <summary>
        /// Méthode permettant de récupérer les informations les plus récentes de tous les joueurs auxquels on s'intéresse.
        /// </summary>
        public List<PeopleDetails> GetAllPeoples()
        {
            List<PeopleDetails> p = new List<PeopleDetails>();
            foreach (KeyValuePair<string, List<PeopleDetails>> pair in Peoples)
            {
                // Relies on the newest-first sort in ParseData. First() throws if a player's list
                // is empty.
                p.Add(pair.Value.First());
            }
            return p;
        }

        /// <summary>
        /// Méthode permettant de récupérer les informations d'un joueur en donnant son pseudo (null si le joueur n'existe pas).
        /// </summary>
        public List<PeopleDetails> GetAPeople(string name)
        {
            List<PeopleDetails> p = new List<PeopleDetails>();

            if (!Peoples.ContainsKey(name))
            {
                // Unknown players give null rather than an empty list. A known player's list is
                // returned directly, not as a copy.
                return null;
            }

            return Peoples[name];
        }

        /// <summary>
        /// Classe sérialisable représentant les informations d'un joueur.
        /// </summary>
        [Serializable]
        public class PeopleDetails
        {
            private string _Country;
            private string _ProvinceHab;
            private string _CityHab;
            private string _State;
            private string _Level;
            private string _Reputation;
            private string _Ecus;
            private string _CitySaw;

            private string _Maj;
            private string _Name;

            /// <summary>
            /// Pays d'appartenance du joueur.
            /// </summary>
            public string Country { get { return this._Country; } set { this._Country = value; } }

            /// Province d'habitation.
            public string ProvinceHab { get { return this._ProvinceHab; } set { this._ProvinceHab = value; } }
            /// <summary>
            /// Ville d'habitation.
            /// </summary>
            public string CityHab { get { return this._CityHab; } set { this._CityHab = value; } }
            /// <summary>
            /// Régiment d'appartenance.
            /// </summary>
            public string State { get { return this._State; } set { this._State = value; } }
            /// <summary>
            /// Niveau.
            /// </summary>
            public string Level { get { return this._Level; } set { this._Level = value; } }
            /// <summary>
            /// Réputation.
            /// </summary>
            public string Reputation { get { return this._Reputation; } set { this._Reputation = value; } }
            /// <summary>
            /// Argent en poche.
            /// </summary>
            public string Ecus { get { return this._Ecus; } set { this._Ecus = value; } }
            /// <summary>
            /// Ville de dernière visite.
            /// </summary>
            public string CitySaw { get { return this._CitySaw; } set { this._CitySaw = value; } }
            /// <summary>
            /// Date de mise à jour.
            /// </summary>
            public string Maj { get { return this._Maj; } set { this._Maj = value; } }
            /// <summary>
            /// Pseudo du joueur.
            /// </summary>
            public string Name { get { return this._Name; } set { this._Name = value; } }
        }

    }
}
