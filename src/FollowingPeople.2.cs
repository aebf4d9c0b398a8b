using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace ArmyProject
{
    public class FollowingPeople
    {
        public class PeopleDetails
        {
            public string Name { get; set; }
            public string Text { get; set; } 
        }


        public Dictionary<string, List<PeopleDetails>> FollowingsByName = new Dictionary<string, List<PeopleDetails>>();
        private ObservableCollection<PeopleDetails> followingArmy = new ObservableCollection<PeopleDetails>();

        /// <summary>
        /// Reloads every saved following line. Each parsed line is added back to
        /// Settings.Following, so the saved list grows on every reload.
        /// </summary>
        public void UpdateValues(ListBox box)
        {
            box.Items.Clear();
            followingArmy.Clear();
            foreach (string item in Properties.Settings.Default.Following)
            {
                ParseData(item);
            }

            followingArmy = GetAllPeoples();
            ICollectionView view = CollectionViewSource.GetDefaultView(followingArmy);
            box.ItemsSource = view;
        }
        /// <summary>
        /// The test is a substring match against whole saved lines. For example, "Jean" is rejected
        /// if a saved line contains "Jean-Luc".
        /// </summary>
        public string GetData(string data)
        {
            foreach (string item in Properties.Settings.Default.Following)
            {
                if (item.Contains(data))
                {
                    return null;
                }
            }
            return data;
        }

        /// <summary>
        /// Expects pairs written as "name;text;". A missing trailing ';' makes ReadUntil run past
        /// the end, and a repeated name makes Dictionary.Add throw.
        /// </summary>
        public void ParseData(string dataParse)
        {
            TextReader reader = new TextReader(dataParse);
            while(reader.Index < reader.Length)
            {
                string name = reader.ReadUntil(";");
                reader.Index++;
                string text = reader.ReadUntil(";");
                FollowingsByName.Add(name, new List<PeopleDetails> { new PeopleDetails { Name = name, Text = text } });
                // The whole line is added once for every pair it contains.
                Properties.Settings.Default.Following.Add(dataParse);
            }
        }

        public ObservableCollection<PeopleDetails> GetAllPeoples()
        {
            ObservableCollection<PeopleDetails> all = new ObservableCollection<PeopleDetails>();
            foreach (var item in FollowingsByName)
            {
                //Only the first for now
                all.Add(item.Value.First());
            }
            return all;
        }

        internal List<PeopleDetails> GetAPeople(string name)
        {
            return FollowingsByName[name];
        }
    }
}
