/*
 * Window that lists army history and lets the user search it. It keeps the army dictionary and
 * content given to its constructor. filling binds Reports to every stored entry of every army, and
 * FindResult rebinds Reports to a grouped view of the first entries that match the search text.
 * Loading the window and the rebuild button both go through manualUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ArmyProject
{
    public partial class History : Window
    {
        private WebContent _content;
        private Dictionary<string, SerializableArm> _sArms;
        private CodesList codes;

        public History(Dictionary<string, SerializableArm> sArms, WebContent content, CodesList liste)
        {
            _content = content;
            _sArms = sArms;
            InitializeComponent();
            codes = liste;
        }

        public void manualUpdate()
        {
            InitializeComponent();
            this.filling();
        }

        public void filling()
        {
            //Récupérer la liste d'historique de chaque armée
            // AllCities va nous permettre de récupéré les effectifs d'armée pour chaques armées pour toutes les villes
            List<ArmyDetails> AllCities = new List<ArmyDetails>();

            // Ici j'associe à chaques entrée
            foreach (var entry in _sArms)
            {
                //Je vais afficher ici chaque historique par armée
                List<string> listing = new List<string>();
                //Je tri la liste par maj
                foreach (var army in entry.Value.Armies)
                {
                    listing.Add(army.Maj);
                }
                listing.Sort();
                List<ArmyDetails> HistoryNdraw = new List<ArmyDetails>();
                //Je l'affiche en fonction de la date
                foreach (var maj in listing)
                {
                    //Je réecris
                    foreach (var army in entry.Value.Armies)
                    {
                        if (maj == army.Maj)
                        {
                            HistoryNdraw.Add(army);
                            break;
                        }
                    }
                }
                // Reports gets every stored entry of every army, in dictionary order and, within
                // each army, in list order.
                foreach (var inserto in _sArms[entry.Key].Armies)
                {
                    AllCities.Add(inserto);
                }
            }
            Reports.ItemsSource = AllCities;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            manualUpdate();
        }

        /// <summary>
        /// Passes the first entries from GetDisplayedList, ordered by army name, to SortByCitie.
        /// </summary>
        private void Generation_Click(object sender, RoutedEventArgs e)
        {
            _content.SortByCitie(Codes, GetDisplayedList());
        }

        private void Rebuild_Click(object sender, RoutedEventArgs e)
        {
            manualUpdate();
        }

        /// <summary>
        /// Same ordering as GetNormalDisplayArmies in DisplayMethods: the names are sorted with
        /// TextComparer, then the first entry of each army is taken.
        /// </summary>
        private List<ArmyDetails> GetDisplayedList()
        {
            List<string> listing = new List<string>();
            foreach (var entry in _sArms)
            {
                listing.Add(entry.Key);
            }

            // Class to sort the first letter
            TextComparer tc = new TextComparer();
            listing.Sort(tc);
            List<ArmyDetails> SortedList = new List<ArmyDetails>();

            foreach (var name in listing)
            {
                SortedList.Add(_sArms[name].Armies.First());
            }

            return SortedList;
        }

        /// <summary>
        /// FindResult contains no await, so the whole search runs synchronously before this method
        /// returns.
        /// </summary>
        public async void FindData(TextBox textBox)
        {
            await FindResult(textBox);
        }
        private async Task FindResult(TextBox textBox)
        {
            // A match anywhere in Name, Citie, Chef or Province counts, with case ignored. An
            // empty box matches every army, because IndexOf of an empty string returns 0. A null
            // field throws.
            var result = GetDisplayedList().Where(item => item.Name.IndexOf(textBox.Text, 0, StringComparison.OrdinalIgnoreCase) != -1
        || item.Citie.IndexOf(textBox.Text, 0, StringComparison.OrdinalIgnoreCase) != -1
        || item.Chef.IndexOf(textBox.Text, 0, StringComparison.OrdinalIgnoreCase) != -1
        || item.Province.IndexOf(textBox.Text, 0, StringComparison.OrdinalIgnoreCase) != -1);
            // Each search builds a new query object, so its default view is also new and the two
            // group descriptions do not pile up on earlier ones.
            var view = (CollectionViewSource.GetDefaultView(result));
            view.GroupDescriptions.Add(new PropertyGroupDescription("Countrie"));
            view.GroupDescriptions.Add(new PropertyGroupDescription("Province"));

            Reports.ItemsSource = view;
        }
    }
}
