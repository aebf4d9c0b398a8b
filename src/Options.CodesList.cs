/*
 * Keeps the list of codes, each one a name, a colour and a nation, and stores it as XML in
 * ./Codes/codes. Deserialize loads the file, or creates it holding one default code. Every add,
 * delete and modify changes the in-memory list, rewrites the whole file through Serialize, then
 * rebuilds CodesIndex through refreshBox. Adding takes two clicks: the first shows the input row
 * and the second accepts it. Delete and modify choose their target by matching any non-empty text
 * box against the stored codes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace ArmyProject
{
    public partial class Options : Window
    {
        /// <summary>
        /// Filled by Deserialize; the handlers below read it and change it.
        /// </summary>
        private CodesList codes;
        /// <summary>
        /// The same serializer is used both to read and to write the codes file.
        /// </summary>
        private XmlSerializer serializer = new XmlSerializer(typeof(CodesList));

        #region Options etat limite
        /// <summary>
        /// When no codes file exists, a single default code is created and written out.
        /// </summary>
        public void Deserialize()
        {
            if (File.Exists(@"./Codes/codes"))
            {
                using (System.IO.TextReader TextReader = new StreamReader(@"./Codes/codes"))
                {
                    // The using block closes the reader before refreshBox runs.
                    codes = (CodesList)serializer.Deserialize(TextReader);
                }
                refreshBox();
            }
            else
            {
                codes = new CodesList();
                codes.ListCodes.Add(new CodeDetails
                {
                    CodeName = "IMPORTANT STRATEGIE ADMIN",
                    CodeColor = "#df2218",
                    CodeNation = "Network"
                });
                Serialize(codes);
                refreshBox();
            }
        }

        public void Serialize(CodesList codes)
        {
            // CreateDirectory does nothing when ./Codes already exists, and the writer replaces
            // the file's content instead of appending to it.
            Directory.CreateDirectory(@"./Codes");
            TextWriter TextWriter = new StreamWriter(@"./Codes/codes", false);
            serializer.Serialize(TextWriter, codes);
            TextWriter.Close();
        }

        public void refreshBox()
        {
            var ObColl = new ObservableCollection<CodesVisuData>();
            foreach (CodeDetails item in codes.ListCodes)
            {
                // Rows are looked up by name, so when two codes share a name, both rows show the
                // values of the last one.
                ObColl.Add(GetContent(item.CodeName));
            }
            CodesIndex.ItemsSource = ObColl;
        }

        private ImageSource ICON;
        #endregion
        #region Fonctions
        private CodesVisuData GetContent(string CodeName)
        {
            CodesVisuData item = new CodesVisuData();
            // These values are shown when no code carries the name.
            item.CodeColor = "#FF00FF";
            item.CodeName = "";
            item.CodeNation = "";

            foreach (var code in codes.ListCodes)
            {
                if (code.CodeName == CodeName)
                {
                    item.CodeColor = code.CodeColor;
                    item.CodeName = code.CodeName;
                    item.CodeNation = code.CodeNation;
                }
            }
            return item;
        }
        #endregion
        #region Boutons
        /// <summary>
        /// The codes list is read again from its file, which every change has already written.
        /// </summary>
        private void BoutonMenu_Click(object sender, RoutedEventArgs e)
        {
            Deserialize();
            Hide();        //je le cache au cas ou s'il est caché (pour l'afficher)
            Show();
        }

        private void SearchingItem_Click(object sender, RoutedEventArgs e)
        {
            var ObColl = new ObservableCollection<CodesVisuData>();
            foreach (CodeDetails item in codes.ListCodes)
            {
                // Case is ignored by lowering both sides, and an empty search box matches every
                // code.
                if (item.CodeName.ToLower().Contains(SearchingLocation.Text.ToLower()))
                {
                    ObColl.Add(GetContent(item.CodeName));
                }
            }
            CodesIndex.ItemsSource = ObColl;
        }

        private void AddItem_Click(object sender, RoutedEventArgs e)
        {
                // This compares references to a literal string. The first click shows the add row
                // and labels its button "Accepter"; hiding the row puts back "Ajouter", so the
                // next click shows the row again.
                if(HiddenButtonAddItem.Content != "Accepter")
                {
                NameCode.Visibility = Visibility.Visible;
                ColorCode.Visibility = Visibility.Visible;
                AddNationCode.Visibility = Visibility.Visible;
                HiddenButtonAddItem.Visibility = Visibility.Visible;
                CancelButtonAddItem.Visibility = Visibility.Visible;
                HiddenButtonAddItem.Content = "Accepter";
            }
            else { 
            CodeDetails details = new CodeDetails();
            details.CodeName = NameCode.Text;
            details.CodeColor = ColorCode.Text;
            details.CodeNation = AddNationCode.Text;
            bool test = true;
            foreach (CodeDetails item in codes.ListCodes)
            {
                // String.Equals is ordinal and case-sensitive here, so Alpha and alpha can both be
                // added. A duplicate is dropped without any message, but the input row is still
                // cleared and hidden.
                if(String.Equals(item.CodeName, details.CodeName) == true)
                    {
                        test = false;
                    }
            }
            if(test == true)
            {
            codes.ListCodes.Add(details);
            Serialize(codes);
            refreshBox();
            }
            NameCode.Clear();
            ColorCode.Clear();
            AddNationCode.Clear();
            NameCode.Visibility = Visibility.Hidden;
            ColorCode.Visibility = Visibility.Hidden;
            AddNationCode.Visibility = Visibility.Hidden;
            HiddenButtonAddItem.Visibility = Visibility.Hidden;
            CancelButtonAddItem.Visibility = Visibility.Hidden;
            HiddenButtonAddItem.Content = "Ajouter";
            }
        }
        private void CancelButtonAddItem_Click(object sender, RoutedEventArgs e)
        {
            // UnvisibleAddItem also sets the button text back to Ajouter, so the next add click
            // shows the row again.
            UnvisibleAddItem();
            NameCode.Clear();
            ColorCode.Clear();
            AddNationCode.Clear();
        }

        private void DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            CodeDetails details = new CodeDetails();
            // The first row of loaded text boxes selects the code to delete.
            details.CodeName = NameCodeLoaded1.Text;
            details.CodeColor = ColorCodeLoaded1.Text;
            details.CodeNation = NationCodeLoaded1.Text;
            CheckAndChange(details);
        }

        private void GoUpPage_Click(object sender, RoutedEventArgs e)
        {
            Debug.Print("test");
        }

        private void GoDowmPage_Click(object sender, RoutedEventArgs e)
        {
            Debug.Print("test");
        }
        #endregion
        #region Fonctions Items
        /// <summary>
        /// Removes the first code where any field equals the given value. An empty text box
        /// matches no code.
        /// </summary>
        public void CheckAndChange(CodeDetails details)
        {
            foreach (CodeDetails item in codes.ListCodes)
            {
                if (Same(item.CodeName, details.CodeName) || Same(item.CodeColor, details.CodeColor) || Same(item.CodeNation, details.CodeNation))
                {
                    // Removing the item inside foreach is followed at once by return, so the
                    // enumerator never moves on over the changed list.
                    codes.ListCodes.Remove(item);
                    Serialize(codes);
                    refreshBox();
                    return;
                }
            }
        }
        /// <summary>
        /// Updates the first code where any field equals the given value, using the same matching
        /// as CheckAndChange; the fields left empty keep their value.
        /// </summary>
        public void CheckAndChangeAll(CodeDetails details)
        {
            // i counts positions so that the changed item is written back where it was found.
            int i = 0;
            foreach (CodeDetails item in codes.ListCodes)
            {
                if (Same(item.CodeName, details.CodeName) || Same(item.CodeColor, details.CodeColor) || Same(item.CodeNation, details.CodeNation))
                {
                    // For example, name Alpha, colour #123456 and an empty nation update the first
                    // code named Alpha or coloured #123456, setting both fields and keeping its
                    // nation. If the name matches one code and the colour another, the one earlier
                    // in the list is changed.
                    if (details.CodeName != "")
                    {
                        item.CodeName = details.CodeName;
                    }
                    if (details.CodeColor != "")
                    {
                        item.CodeColor = details.CodeColor;

                    }
                    if (details.CodeNation != "")
                    {
                        item.CodeNation = details.CodeNation;
                    }
                    codes.ListCodes[i] = item;
                    Serialize(codes);
                    refreshBox();
                    return;
                }
                i++;
            }
        }
        /// <summary>
        /// A field given empty names no code.
        /// </summary>
        private static bool Same(string field, string value)
        {
            return value != "" && field == value;
        }
        public void refreshIndexItem(int step)
        {
        }
        #endregion
        #region Fonctions visibility
        public void UnvisibleAddItem()
        {
            NameCode.Visibility = Visibility.Hidden;
            ColorCode.Visibility = Visibility.Hidden;
            AddNationCode.Visibility = Visibility.Hidden;
            HiddenButtonAddItem.Visibility = Visibility.Hidden;
            CancelButtonAddItem.Visibility = Visibility.Hidden;
            HiddenButtonAddItem.Content = "Ajouter";
        }

        private void ModifyItem_Click(object sender, RoutedEventArgs e)
        {
            CodeDetails details = new CodeDetails();
            // The second row of loaded text boxes describes the change.
            details.CodeName = NameCodeLoaded2.Text;
            details.CodeColor = ColorCodeLoaded2.Text;
            details.CodeNation = NationCodeLoaded2.Text;
            this.CheckAndChangeAll(details);
        }

        private void SaveAll_Click(object sender, RoutedEventArgs  e)
        {
            // Writes the list to the file as it currently stands.
            Serialize(codes);
        }
        #endregion
    }
}
