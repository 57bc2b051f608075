/*
 * Drives the testing-mode app end to end through FormsHost and the TestHost helpers: it starts the
 * app once, waits with Until for each expected screen, and taps elements by automation id. Each
 * step relies on the screen the previous one left, so the order is fixed: home, the Visit tab's
 * streets, the tracking toggle, street S1, visit V1, then back to the street to change its state.
 * Every wait is wrapped in Assert.Empty, so the test also fails if the main thread crashed while
 * waiting.
 */
using System;
using System.Linq;
using BelriNex.Views.Pages;
using Xamarin.Forms;
using Xunit;
using static BelriNex.Tests.Testing.TestHost;
using static Xamarin.Forms.FormsHost;

namespace BelriNex.Tests.Testing
{
    public class TestingModeTests
    {
        /// <summary>
        /// App(true) on its mock services and sample data: home, streets, a street and a visit change, tracking.
        /// </summary>
        [Fact]
        public void TestingModeShowsHomeStreetsChangesAStreetAndAVisitAndTogglesTracking()
        {
            // Does nothing if another test in this process already started the app, so the test
            // also works on an app that is already running.
            StartApp();
            Assert.Empty(Until(() =>
            {
                // The decline button is tapped on whichever poll finds it, so the wait works
                // whether or not the dialog appears.
                if (Find("NegativeButton") is Element decline)
                    Tap(decline);
                return VisiblePage is HomePage && Screen().Contains("Hallo Lilly!");
            }));
            Assert.Contains("Blaubären\n[Gruppeninfo]", Screen());
            Assert.Contains("Bärenheide\nKomplett", Screen());
            Assert.Contains("Kennenlerntreffen", Screen());

            // VisiblePages[1] is taken to be the MainPage; the tab is switched inside Run so that
            // the page is changed on the main thread.
            Run(() => ((MainPage)VisiblePages[1]).CurrentPage = ((MainPage)VisiblePages[1]).Children.First(p => p.AutomationId == "VisitTab"));
            Assert.Empty(Until(() => VisiblePage is StreetsPage));
            // VisiblePages[3] is the VisitPage; its tab titles must match the sample groups in
            // this exact order.
            Assert.Equal(new[] { "Blaubären", "Braunbären", "Eisbären", "Sadbears" }, Run(() => ((VisitPage)VisiblePages[3]).Children.Select(p => p.Title).ToArray()));
            Assert.Contains("Hauptstraße\nGerade", Screen());
            // The priority-0 toolbar item is the tracking toggle; its text is the only sign of the
            // tracking state that the test reads.
            var toggle = (ToolbarItem)Find(e => e is ToolbarItem item && item.Priority == 0);
            Assert.Equal("Standort freigeben", toggle.Text);
            Tap(toggle);
            // The wait is needed because the text can change only after Tap has returned; a second
            // tap must restore the first text.
            Assert.Empty(Until(() => toggle.Text == "Standortfreigabe beenden"));
            Tap(toggle);
            Assert.Empty(Until(() => toggle.Text == "Standort freigeben"));

            // S1 is the automation id of a street cell; tapping it pushes the StreetDetailPage.
            Tap("S1");
            Assert.Empty(Until(() => VisiblePage is StreetDetailPage));
            Assert.StartsWith("StreetDetailPage: Bärenheide", Screen());
            Assert.Contains("Familie Müller", Screen());
            Tap("V1");
            Assert.Empty(Until(() => VisiblePage is VisitDetailPage));
            Assert.Contains("5a", Screen());
            Assert.Contains("Vorsicht bissiger Hund", Screen());
            // The switch is set on the main thread; saving with TitleViewButton must then show the
            // saved message and hide that button.
            Run(() => ((Switch)Find("VisitMetSwitch")).IsToggled = true);
            Tap("TitleViewButton");
            Assert.Empty(Until(() => Screen().Contains("Besuch gespeichert")));
            Assert.False(((VisualElement)Find("TitleViewButton")).IsVisible);

            // Popping returns to the same StreetDetailPage, so the state button found next belongs
            // to the street opened earlier.
            Run(() => VisiblePage.Navigation.PopAsync());
            Assert.Empty(Until(() => VisiblePage is StreetDetailPage));
            var street = (Button)Find("ChangeStateButton");
            // For a street in state None the button reads "Straße beginnen"; after the tap it
            // expects the InProgress text "Straße abschließen", the same pairing that the view
            // model tests check.
            Assert.Equal("Straße beginnen", street.Text);
            Tap(street);
            Assert.Empty(Until(() => Screen().Contains("Straße begonnen")));
            Assert.Equal("Straße abschließen", street.Text);
        }
    }
}
