/*
 * Builds the grouped army view shown on screen. SortArmies takes the first ArmyDetails of each
 * army, then runs the Filtre methods in the order the active sort names appear, with each step
 * replacing the working list. It stores the result for GetDisplayedList and groups it by country,
 * then province. The helpers at the end turn a property lambda into a name and raise
 * PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using System.Collections;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

/*
 * Display class serve to sort and filter the armies before displaying them
 */
namespace ArmyProject
{
    public partial class DisplayMethods
    {
        List<ArmyDetails> DisplayList;

        public IEnumerable<ArmyDetails> FiltreByRecUpdate(List<ArmyDetails> tmp)
        {
            // Days is the whole-day part of the gap, so an army updated 47 hours ago (Days 1)
            // stays and one updated 49 hours ago (Days 2) is dropped; Maj must be a string
            // DateTime.Parse accepts.
            return from item in tmp
                   where (DateTime.Now - DateTime.Parse(item.Maj)).Days < 2
                   select item;
        }
        public IEnumerable<ArmyDetails> FiltreByCurUpdate(List<ArmyDetails> tmp, List<ArmyDetails> tmp2) //tmp is old (display list, the one beeing updated) tmp2 is the new one
        {
            // Matches by Name only, so an item of tmp with no same-named army in tmp2 is removed.
            return from item in tmp
                   where tmp2.Find(x => x.Name == item.Name) != null //we're filtering to get the only army present in both arrays
                   select item;
        }
        public IEnumerable<ArmyDetails> FiltreByFrenchOnly(List<ArmyDetails> tmp)
        {
            // A case-sensitive substring test, so any Countrie that contains France passes.
            return from item in tmp
                   where item.Countrie.IndexOf("France") >= 0
                   select item;
        }
        public IEnumerable<ArmyDetails> FiltreEnnemiesOnly(List<ArmyDetails> tmp, List<string> alarms)
        {
            return from item in tmp
                   where alarms.Find(x => x == item.Name) != null
                   select item;
        }
        public IEnumerable<ArmyDetails> FiltreEnnemies(List<ArmyDetails> tmp, List<ArmyDetails> tmp2, List<string> alarms)
        {
            
            // The query is deferred and runs in the loop below, so it checks tmp as it grows; only
            // watched armies not already in tmp by name are added, and tmp itself is changed and
            // returned.
            var Erlist = from item in tmp2
                         where alarms.Find(x => x == item.Name) != null && tmp.Find(x => x.Name == item.Name) == null
                          select item;
            foreach (var item in Erlist)
            {
                tmp.Add(item);
            }
            
            return tmp;
            
        }

        //Where you sort the CollectionView
        public ICollectionView SortArmies(Dictionary<string, SerializableArm> value, List<ArmyDetails> value2, List<String> alarms, ObservableCollection<string> sortActiveList)
        {
            List<ArmyDetails> ListArmies = new List<ArmyDetails>();
            List<ArmyDetails> DisplayArmies = new List<ArmyDetails>();
            foreach (var item in value) //Takes the first ArmyDetails of each army
            {
                // First needs each army to hold at least one ArmyDetails, or it throws.
                ListArmies.Add(item.Value.Armies.First());
            }
            // Both names start as the same list, but each filter below gives ListArmies a new list
            // through ToList, so DisplayArmies keeps the unfiltered set that FiltreEnnemies adds
            // watched armies back from.
            DisplayArmies = ListArmies;
            //Filter process
            foreach (var item in sortActiveList.ToList())
            {
                // Filters run in list order, and a later one can remove what an earlier one kept
                // or added: with Ennemies before French armies only, watched armies outside France
                // are dropped again.
                if (item.IndexOf("Recently updated < 2j") >= 0)
                {
                    ListArmies = FiltreByRecUpdate(ListArmies).ToList();
                }
                if(item.IndexOf("Only the currently visible") >= 0)
                {
                    ListArmies = FiltreByCurUpdate(ListArmies, value2).ToList();
                }
                if(item.IndexOf("French armies only") >= 0)
                {
                    ListArmies = FiltreByFrenchOnly(ListArmies).ToList();
                }
                if (item.IndexOf("Ennemies only") >= 0)
                {
                    ListArmies = FiltreEnnemiesOnly(ListArmies, alarms).ToList();
                }
                // Ennemies only also contains Ennemies, so this second test keeps that entry from
                // running both branches.
                if(item.IndexOf("Ennemies") >= 0 && item.IndexOf("Ennemies only") < 0) //Always display ennemies no matter what
                {
                    ListArmies = FiltreEnnemies(ListArmies, DisplayArmies, alarms).ToList();
                }
            }
            this.DisplayList = ListArmies;
            // ListArmies is a new list on each call, so this is a fresh view and the two groupings
            // are not added to an earlier call's.
            ICollectionView view = CollectionViewSource.GetDefaultView(DisplayList);
            view.GroupDescriptions.Add(new PropertyGroupDescription("Countrie"));
            view.GroupDescriptions.Add(new PropertyGroupDescription("Province"));
            return view;
        }
        public List<ArmyDetails> GetDisplayedList()
        {
            // Null until SortArmies has run once.
            return DisplayList;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Takes a lambda such as () =&gt; Name and raises the event with the member name Name.
        /// </summary>
        protected virtual void OnPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> selectorExpression)
        {
            if (selectorExpression == null)
                throw new ArgumentNullException("selectorExpression");
            var body = selectorExpression.Body as System.Linq.Expressions.MemberExpression;
            if (body == null)
                throw new ArgumentException("The body must be a member expression");
            OnPropertyChanged(body.Member.Name);
        }

        protected bool SetField<T>(ref T field, T value, System.Linq.Expressions.Expression<Func<T>> selectorExpression)
        {
            // An equal value leaves the field unchanged, raises nothing and returns false.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(selectorExpression);
            return true;
        }
    }

}
