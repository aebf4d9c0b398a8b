/*
 * Writes a three-city cities.xml into the inherited Folder, then checks that Searcher yields a
 * single list of the lowercased city names in file order.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace ArmyProject.Tests
{
    public class XmlCodesListTests : StandIn
    {
        private static string City(string name)
        {
            return "<city><cityname> " + name + "</cityname><recruitment/><units/><subculture/></city>";
        }

        [Fact]
        public void SearcherReadsEveryCityNameAndStops()
        {
            File.WriteAllText(Path.Combine(Folder, "cities.xml"),
                "<cities>" + City("Paris") + City("Lyon") + City("Nantes") + "</cities><!--" + new string('x', 3000) + "-->");

            Assert.Equal(new[] { "paris", "lyon", "nantes" }, new XmlCodesList().Searcher(Path.DirectorySeparatorChar + "cities.xml").Single());
        }
    }
}
