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

            // From Paris, Rouen, Reims and Orleans are 2 away; Lille 3, Nantes and Dijon 5, Lyon 7.
            Assert.Equal(new[] { "Orleans", "Reims", "Rouen" }, parse.FindPerimetre("Paris", 1).OrderBy(x => x));
            List<string> threeDays = parse.FindPerimetre("Paris", 3);
            Assert.Contains("Nantes", threeDays);
            Assert.Contains("Dijon", threeDays);
            Assert.DoesNotContain("Lyon", threeDays);
            Assert.Empty(parse.FindPerimetre("Paris", 0));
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
