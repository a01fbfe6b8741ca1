using System;
using System.Linq;
using System.Xml.Linq;
using CYDARA.StubServer;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.SfMaps.XForms;
using Xamarin.Forms;
using Xunit;

namespace CYDARA.Tests
{
    // Jobs 33-35: find a contact, view / call / mail it, show it on a map (tab "Kontakte").
    public class ContactsTests
    {
        static XElement Seed(AppSession s) => s.Store.Seed;

        static void NewContact(AppSession s, int id, string name) =>
            Seed(s).Add(new XElement("contact", new XAttribute("id", id), new XAttribute("type", "person"), new XAttribute("name", name)));

        // Opens the contact in row `row` of the (unfiltered) contact list.
        static void OpenContact(AppSession s, int row)
        {
            s.Phone.Tab("Kontakte");
            s.Phone.TapRow("GridContactList", row);
        }

        // Job 33: the list, the search field, "Aktualisieren..." and pull to refresh.
        [Fact]
        public void FindAContact()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Kontakte");
            Assert.Contains("GridContactList: 8 rows", p.Screen());

            p.Type("SearchBar", "weber");
            Assert.Contains("GridContactList: 1 rows", p.Screen());
            Assert.Contains("1: Jonas Weber - Werk Nord", p.Screen());
            p.Type("SearchBar", "");

            NewContact(s, 1040, "Zoe Neumann");
            p.Tap("Aktualisieren...");
            Assert.Contains("9: Zoe Neumann", p.Screen());

            NewContact(s, 1041, "Zacharias Ott");
            p.Pull("GridContactList");
            Assert.Contains("10: Zoe Neumann", p.Screen());
        }

        // Job 34: a row opens the contact; numbers and mail addresses go to the phone's apps,
        // an empty one ("Keine Angabe") cannot be tapped.
        [Fact]
        public void ViewCallAndMailAContact()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            OpenContact(s, 1);

            var screen = p.Screen();
            Assert.IsType<PageContact>(p.CurrentPage);
            Assert.Contains("lblContactName: Anna Becker", screen);
            Assert.Contains("lblWorkflowStateName: Personenkontakt - Ansprechpartner", screen);
            Assert.Contains("lblAddress: Industriestraße 12 / 70565 Stuttgart / Deutschland", screen);
            Assert.Contains("lblPhoneBusiness2: Keine Angabe", screen);

            Assert.Equal("open: tel:0170 1234567", JobsTests.Opened(() => p.Tap("lblPhoneBusinessMobile")));
            Assert.Equal("open: mailto:a.becker@muster-maschinenbau.example", JobsTests.Opened(() => p.Tap("lblEMail1")));
            Assert.Throws<InvalidOperationException>(() => p.Tap("lblPhoneBusiness2"));
        }

        // Job 35: the address is geocoded and the marker set there; the browser gets the maps search.
        [Fact]
        public void ShowAContactOnAMap()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            OpenContact(s, 8); // Werk Nord
            p.Tap("Auf Karte anzeigen");

            Assert.IsType<PageContactMap>(p.CurrentPage);
            Assert.Equal((48.8283, 9.1735), Marker(p));
            var box = p.OnMain(() => ((SfMaps)p.Get<ContentPresenter>("Presenter").Content).Layers[0].LatLngBounds);
            Assert.Equal((48.8313, 48.8253), (Math.Round(box.Northeast.Latitude, 4), Math.Round(box.Southwest.Latitude, 4)));
            Assert.Equal("open: https://www.google.de/maps/search/Werk Nord,Nordring 5,70469 Stuttgart,Deutschland", JobsTests.Opened(() => p.Tap("Karte im Browser öffnen")));
        }

        // The marker's position as the page set it (strings in the app's culture).
        static (double, double) Marker(CYDARA.Host.Phone p) => p.OnMain(() =>
        {
            var marker = ((SfMaps)p.Get<ContentPresenter>("Presenter").Content).Layers[0].Markers.Single();
            return (double.Parse(marker.Latitude), double.Parse(marker.Longitude));
        });

        // An address the geocoder does not know: no location comes back, the marker goes to 0/0.
        [Fact]
        public void UnknownAddressPutsTheMarkerAtZero()
        {
            using var s = AppSession.Start();
            OpenContact(s, 2); // Ingenieurbüro Klein
            s.Phone.Tap("Auf Karte anzeigen");

            Assert.Equal((0.0, 0.0), Marker(s.Phone));
        }

        // A person links to its parent organisation; an organisation shows no such link.
        [Fact]
        public void ParentLinkOnlyForPersons()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            OpenContact(s, 3); // Jonas Weber, of Werk Nord
            Assert.Contains("lblParentOrganisation: Werk Nord", p.Screen());

            p.Tap("Organisation anzeigen");

            Assert.Equal("Werk Nord", p.Get<Label>("lblContactName").Text);
            Assert.DoesNotContain("Organisation anzeigen", p.Screen()); // Werk Nord has a parent, but is no person
            Assert.Equal(3, p.CurrentPage.Navigation.NavigationStack.Count);

            // the server refuses the parent's request: alert, no crash
            p.Back();
            SessionTests.EndServerSession(s);
            p.Tap("Organisation anzeigen");
            Assert.Contains("Ihre Sitzung ist abgelaufen", p.Alert);
        }

        // A job without a client (id 0): the contact buttons of the job details and of the
        // assignment overview open nothing.
        [Fact]
        public void NoContactForIdZero()
        {
            using var s = AppSession.Start(login: false);
            var job = Seed(s).Elements("job").First(j => (string)j.Attribute("id") == "4711");
            job.SetAttributeValue("client", null);
            job.SetAttributeValue("clientperson", null);
            s.Login();
            var p = s.Phone;

            p.TapRow("GridSchedule", 1);
            p.Tap("ButtonClientPerson");
            Assert.IsType<PageCalendarScheduleInfo>(p.CurrentPage);

            p.Back();
            p.Tab("Aufträge");
            p.Tap("GridJobs.1.Details");
            p.Tap("ButtonClient");
            Assert.IsType<PageJobInfo>(p.CurrentPage);
        }
    }
}
