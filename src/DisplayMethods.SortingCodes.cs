/*
 * Chooses which army entries the main list shows. SortArmies checks its static flags in a fixed
 * order and returns at the first one that applies: first the recent-update filter while
 * ActualyLogged is set, then the French or enemy filters, then the combined one. With no flag set
 * it falls back to every army in name order. Each army contributes at most one entry, the first
 * one of its stored history.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArmyProject
{
    public partial class DisplayMethods
    {
        //Sorting codes :
        internal static bool ActualyLogged = true;
        /// <summary>
        /// These flags are static, so every DisplayMethods instance sees the same filter state.
        /// </summary>
        internal static bool LastImportant = false;
        internal static bool OnlyNetwork = false;
        internal static bool onlyFrench = false;
        internal static bool onlyEnnemies = false;
        internal static bool onlyEnnemiAndFrench = false;

        #region sorting codes
        public List<ArmyDetails> SortArmies(Dictionary<string, SerializableArm> _sArm, List<ArmyDetails> _armies, IEnumerable<string> followedArmies, IEnumerable<string> activeSorts)
        {
            //if filling fisrt time sarms will be empty so return nothing
            if ((_sArm.Count < 1 || _armies.Count < 1) && ActualyLogged)
            {
                // While ActualyLogged is set, an empty dictionary or an empty army list returns an
                // empty result straight away.
                return new List<ArmyDetails>();
            }
            List<ArmyDetails> SortedList = new List<ArmyDetails>();
            if (ActualyLogged)
            {
                foreach (var item in _sArm)
                {
                    // TimeSpan.Days counts whole days only. An entry 47 hours old has Days 1 and
                    // is kept; one 48 hours old has Days 2 and is dropped. An entry dated in the
                    // future has negative Days and is kept.
                    DateTime Maj = DateTime.Parse(item.Value.Armies[0].Maj);
                    if ((DateTime.Now - Maj).Days <= 1)
                    {
                        SortedList.Add(item.Value.Armies[0]);
                    }
                }
                return SortedList;
            }
            // When both flags are set, onlyFrench is tested first inside the loop, so only French
            // armies are kept.
            if (onlyFrench || onlyEnnemies)
            {
                foreach (var item in _sArm)
                {
                    if (onlyFrench)
                    {
                        if (item.Value.Armies[0].Countrie.Equals("Royaume de France"))
                        {
                            SortedList.Add(item.Value.Armies[0]);
                        }
                    }
                    else if (onlyEnnemies)
                    {
                        // Keeps an army only when its country is one of the listed names; Royaume
                        // de France and any unlisted country are left out.
                        if (!item.Value.Armies[0].Countrie.Equals("Royaume de France") && (item.Value.Armies[0].Countrie.Equals("Grande-Bretagne") || item.Value.Armies[0].Countrie.Equals("Espagne")
                            || item.Value.Armies[0].Countrie.Equals("Autriche") || item.Value.Armies[0].Countrie.Equals("Prusse") || item.Value.Armies[0].Countrie.Equals("Russie")
                            || item.Value.Armies[0].Countrie.Equals("Venise") || item.Value.Armies[0].Countrie.Equals("Malte") || item.Value.Armies[0].Countrie.Equals("Provinces Ottomanes Unies")
                            || item.Value.Armies[0].Countrie.Equals("Sardaigne") || item.Value.Armies[0].Countrie.Equals("Portugal") || item.Value.Armies[0].Countrie.Equals("Republique Helvetique")
                            || item.Value.Armies[0].Countrie.Equals("Maroc")))
                        {
                            SortedList.Add(item.Value.Armies[0]);
                        }
                    }

                }
                return SortedList;
            }
            else if (onlyEnnemiAndFrench)
            {
                foreach (var item in _sArm)
                {

                    // The two tests exclude each other, so each army is added at most once.
                    // Espagne passes the first test, Royaume de France passes the second, and an
                    // unlisted country passes neither.
                    if (!item.Value.Armies[0].Countrie.Equals("Royaume de France") && (item.Value.Armies[0].Countrie.Equals("Grande-Bretagne") || item.Value.Armies[0].Countrie.Equals("Espagne")
              || item.Value.Armies[0].Countrie.Equals("Autriche") || item.Value.Armies[0].Countrie.Equals("Prusse") || item.Value.Armies[0].Countrie.Equals("Russie")
              || item.Value.Armies[0].Countrie.Equals("Venise") || item.Value.Armies[0].Countrie.Equals("Malte") || item.Value.Armies[0].Countrie.Equals("Provinces Ottomanes Unies")
              || item.Value.Armies[0].Countrie.Equals("Sardaigne") || item.Value.Armies[0].Countrie.Equals("Portugal") || item.Value.Armies[0].Countrie.Equals("Republique Helvetique")
              || item.Value.Armies[0].Countrie.Equals("Maroc")))
                    {
                        SortedList.Add(item.Value.Armies[0]);
                    }
                    if (item.Value.Armies[0].Countrie.Equals("Royaume de France"))
                    {
                        SortedList.Add(item.Value.Armies[0]);
                    }

                }
                return SortedList;
            }
            // Reached only when ActualyLogged is off and no country flag is set.
            return GetNormalDisplayArmies(_sArm, _armies);
        }
        /// <summary>
        /// Dictionary keys are unique, so the result holds exactly one entry per army, in the order
        /// TextComparer gives their names. An army with no entries makes First throw.
        /// </summary>
        private List<ArmyDetails> GetNormalDisplayArmies(Dictionary<string, SerializableArm> _sarm, List<ArmyDetails> _armies)
        {
            List<string> listing = new List<string>();
            foreach (var entry in _sarm)
            {
                listing.Add(entry.Key);
            }

            // Class to sort the first letter
            TextComparer tc = new TextComparer();
            listing.Sort(tc);

            List<ArmyDetails> SortedList = new List<ArmyDetails>();
            foreach (var name in listing)
            {
                SortedList.Add(_sarm[name].Armies.First());
            }
            return SortedList;

        }
        #endregion
    }
}
