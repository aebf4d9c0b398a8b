using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ArmyProject.Tests
{
    /// <summary>
    /// The data the Map window draws with: the shipped city graph and the cities of App.config.
    /// </summary>
    public class MapTests
    {
        [Fact]
        public void FindPerimetreStaysWithinTwoDistanceUnitsADay()
        {
            ParsingLinkTxt parse = new ParsingLinkTxt();

            // From Paris, Rouen, Reims and Orleans are 2 away; Lyon 7, Toulouse 8, Marseille 10.
            Assert.Contains(parse.FindPerimetre("Paris", 1), new[] { "Rouen", "Reims", "Orleans" });
            string threeDays = parse.FindPerimetre("Paris", 3);
            Assert.NotNull(threeDays);
            Assert.DoesNotContain(threeDays, new[] { "Lyon", "Toulouse", "Marseille" });
        }

        [Fact]
        public void XMLContentLoadsEveryCityOfAppConfig()
        {
            List<City> cities = new XMLContent().Cities;

            Assert.Equal(12, cities.Count);
            City paris = cities.Single(x => x.Name == "Paris");
            Assert.Equal(452f, paris.posX);
            Assert.Equal(143f, paris.posY);
        }
    }
}
