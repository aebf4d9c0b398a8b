using System;
using System.Linq;
using Xunit;

namespace ArmyProject.Tests
{
    public class FollowingPeopleTests : StandIn
    {
        private readonly FollowingPeople people;

        public FollowingPeopleTests()
        {
            people = new FollowingPeople();
            // The history is saved when the object is finalized; here that would write into another test's folder.
            GC.SuppressFinalize(people);
        }

        private void Follow(string name)
        {
            // ParseData takes the page text GetData returns, so each follow is one request and one
            // parse.
            people.ParseData(people.GetData(name));
        }

        [Fact]
        public void ThePlayerPageIsReadIntoEveryField()
        {
            // The last field is Maj in yyyy-MM-dd HH:mm; the site writes it on the page with " à "
            // between date and time.
            Serve("players.txt", "Jean Valmont;Royaume de France;Ile-de-France;Paris;Garde royale;12;340;1520;Reims;2026-12-13 09:10");

            Follow("Jean Valmont");

            // Single: one follow of one player gives exactly one snapshot.
            FollowingPeople.PeopleDetails jean = people.GetAPeople("Jean Valmont").Single();
            Assert.Equal(new[] { "Jean Valmont", "Royaume de France", "Ile-de-France", "Paris", "Garde royale", "12", "340", "1520", "Reims" },
                new[] { jean.Name, jean.Country, jean.ProvinceHab, jean.CityHab, jean.State, jean.Level, jean.Reputation, jean.Ecus, jean.CitySaw });
            // Maj is compared as a date, not as text, so the stored form may differ from the
            // page's.
            Assert.Equal(new DateTime(2026, 12, 13, 9, 10, 0), DateTime.Parse(jean.Maj));
        }

        [Fact]
        public void EachNewSnapshotIsKeptOnceNewestFirst()
        {
            Serve("players.txt", "Jean Valmont;Royaume de France;Ile-de-France;Paris;Garde royale;12;340;1520;Reims;2026-12-12 09:10");
            Follow("Jean Valmont");
            Follow("Jean Valmont");
            // A new Maj, with a new level, reputation, ecus and city seen.
            Serve("players.txt", "Jean Valmont;Royaume de France;Ile-de-France;Paris;Garde royale;13;360;1700;Lille;2026-12-13 18:00");
            Follow("Jean Valmont");

            Assert.Equal(new[] { "Lille", "Reims" }, people.GetAPeople("Jean Valmont").Select(x => x.CitySaw));
            // GetAllPeoples gives one entry for the player, from the newest snapshot, where Level
            // is 13.
            Assert.Equal("13", people.GetAllPeoples().Single().Level);
            // The snapshots are already on disk here, though the finalizer of people is
            // suppressed.
            FollowingPeople reloaded = new FollowingPeople();
            GC.SuppressFinalize(reloaded);
            Assert.Equal(new[] { "Lille", "Reims" }, reloaded.GetAPeople("Jean Valmont").Select(x => x.CitySaw));
        }

        [Fact]
        public void AnUnknownNameOrThePageDownAddsNothing()
        {
            Serve("players.txt", "Jean Valmont;Royaume de France;Ile-de-France;Paris;Garde royale;12;340;1520;Reims;2026-12-13 09:10");

            // The site's page for an unknown name has no player link, so nothing is stored.
            Follow("Nobody");
            Assert.Empty(people.GetAllPeoples());
            Site.Stop();
            // Once the site is stopped, GetData gives null instead of throwing.
            Assert.Null(people.GetData("Jean Valmont"));
        }
    }
}
