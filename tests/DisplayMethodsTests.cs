/*
 * Checks DisplayMethods' army filters on small lists built by Army, each of whose Maj is a time
 * some hours before the present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ArmyProject.Tests
{
    /// <summary>
    /// The filter steps of the army list, in the order SortArmies runs them.
    /// </summary>
    public class DisplayMethodsTests
    {
        private readonly DisplayMethods display = new DisplayMethods();

        /// <summary>
        /// An army is 1 hour old unless the test says otherwise; Maj keeps only minutes, in
        /// yyyy-MM-dd HH:mm.
        /// </summary>
        private static ArmyDetails Army(string name, string countrie, double hours = 1)
        {
            return new ArmyDetails { Name = name, Countrie = countrie, Maj = DateTime.Now.AddHours(-hours).ToString("yyyy-MM-dd HH:mm") };
        }

        [Fact]
        public void RecentlyUpdatedKeepsReportsUnderTwoWholeDays()
        {
            // At 47 hours (now - Maj).Days is 1 and at 48 hours it is 2, so the cut lies exactly
            // between the two armies; dropping the seconds only makes Old a little older.
            List<ArmyDetails> armies = new List<ArmyDetails> { Army("Fresh", "Royaume de France", 47), Army("Old", "Royaume de France", 48) };

            Assert.Equal(new[] { "Fresh" }, display.FiltreByRecUpdate(armies).Select(x => x.Name));
        }

        [Fact]
        public void CurrentlyVisibleAndEnnemiesOnlyKeepTheirArmies()
        {
            List<ArmyDetails> armies = new List<ArmyDetails> { Army("A", "Royaume de France"), Army("B", "Prusse"), Army("C", "Autriche") };

            // The result keeps the order of the first list, A before C, and since the second list
            // holds new objects, the match does not rest on the same instances.
            Assert.Equal(new[] { "A", "C" }, display.FiltreByCurUpdate(armies, new List<ArmyDetails> { Army("C", "Autriche"), Army("A", "Royaume de France") }).Select(x => x.Name));
            Assert.Equal(new[] { "B" }, display.FiltreEnnemiesOnly(armies, new List<string> { "B" }).Select(x => x.Name));
        }

        [Fact]
        public void EnnemiesAddsBackTheWatchedArmiesAnEarlierFilterRemoved()
        {
            // D's Countrie differs from A's, yet both pass the French filter while Prusse and
            // Autriche do not.
            List<ArmyDetails> all = new List<ArmyDetails> { Army("A", "Royaume de France"), Army("B", "Prusse"), Army("C", "Autriche"), Army("D", "France (Nord)") };
            List<string> watched = new List<string> { "B", "A" };

            List<ArmyDetails> french = display.FiltreByFrenchOnly(all).ToList();
            Assert.Equal(new[] { "A", "D" }, french.Select(x => x.Name));
            // B, watched but removed as Prussian, comes back at the end, while A, watched and
            // still present, is not added a second time.
            Assert.Equal(new[] { "A", "D", "B" }, display.FiltreEnnemies(french, all, watched).Select(x => x.Name));
        }
    }
}
