/*
 * Checks the display rules of view models and value converters directly, without running the app.
 * Each theory builds a new view model with only the properties under test set, reads several of
 * its text properties and joins them with "|". One expected string therefore covers all of them,
 * and an empty part shows as nothing between two bars. At and Join come from RulesBase. The HTML
 * test redirects Console output so that it can read the line the launcher writes.
 */
using System;
using System.IO;
using System.Linq;
using BelriNex.Converter;
using BelriNex.Models;
using BelriNex.ViewModels;
using BelriNex.ViewModels.Elements;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

namespace BelriNex.Tests.Testing
{
    public class ViewModelRulesTests : RulesBase
    {
        /// <summary>
        /// "null" gives no slot at all, "empty" a slot with no start and no end, and "both" a slot
        /// from 10:00 to 14:00 at +01:00. Any other kind, such as "start", gives a slot with a
        /// start but no end.
        /// </summary>
        private static TimeSlotViewModel Slot(string kind) => kind == "null" ? null : new TimeSlotViewModel
        {
            Start = kind == "empty" ? (DateTimeOffset?)null : At("2020-01-06T10:00+01:00"),
            End = kind == "both" ? At("2020-01-06T14:00+01:00") : (DateTimeOffset?)null
        };

        /// <summary>
        /// NotScheduled follows the slot, so the "null" rows test a card that is marked as not
        /// scheduled.
        /// </summary>
        private static StreetPeriodCardViewModel Card(TimeSlotViewModel slot) => new StreetPeriodCardViewModel { TimeSlot = slot, NotScheduled = slot == null };

        /// <summary>
        /// Worked rows: a card with both ends gives its day, its date and "10:00 - 14:00". With no
        /// slot, the day and times are empty and "Nicht eingeplant" takes the date's place. A visit
        /// with an empty slot shows "Segenswunsch" there, while an event with no slot yields "|| -
        /// ", which is the separator with empty ends.
        /// </summary>
        [Theory]
        [InlineData("card", "both", "Mon|06.01.2020|10:00 - 14:00")]
        [InlineData("card", "null", "|Nicht eingeplant|")]
        [InlineData("overview", "both", "Mon|06.01.2020|Mon|06.01.2020")]
        [InlineData("overview", "null", "|Nicht eingeplant||")]
        [InlineData("street", "both", "Mon|06.01.2020|10:00 - 14:00")]
        [InlineData("street", "null", "|Nicht eingeplant|")]
        [InlineData("visit", "both", "Mon|06.01.2020|10:00 - 14:00")]
        [InlineData("visit", "start", "Mon|06.01.2020|10:00")]
        [InlineData("visit", "empty", "|Segenswunsch|")]
        [InlineData("event", "both", "Mon|06.01.2020|10:00 - 14:00")]
        [InlineData("event", "null", "|| - ")]
        public void TimeSlotTexts_DayDateTimes_NotScheduledAndBlessingWish(string vm, string slotKind, string expected)
        {
            var slot = Slot(slotKind);
            string[] texts;
            switch (vm)
            {
                case "card":
                    var card = Card(slot);
                    texts = new[] { card.TimeSlotDay, card.TimeSlotDate, card.TimeSlotTimes };
                    break;
                case "overview":
                    // The event texts need both the event and its start: here the start is always set.
                    var group = new GroupOverviewViewModel { RecentThreeStreets = Card(slot), RecentEvent = slot == null ? null : new IconCellViewModel(), RecentEventStart = At("2020-01-06T10:00+01:00") };
                    // With a null slot, RecentEvent is null as well, so the event day and date
                    // come out empty even though the start is set.
                    texts = new[] { group.RecentThreeStreetsDay, group.RecentThreeStreetsDate, group.RecentEventDay, group.RecentEventDate };
                    break;
                case "street":
                    var street = new StreetDetailViewModel { TimeSlot = slot };
                    texts = new[] { street.TimeSlotDay, street.TimeSlotDate, street.TimeSlotTimes };
                    break;
                case "visit":
                    var visit = new VisitDetailViewModel { TimeSlot = slot };
                    texts = new[] { visit.TimeSlotDay, visit.TimeSlotDate, visit.TimeSlotTimes };
                    break;
                default:
                    var ev = new EventDetailViewModel { TimeSlot = slot };
                    texts = new[] { ev.TimeSlotDay, ev.TimeSlotDate, ev.TimeSlotTimes };
                    break;
            }
            // Three texts produce two bars and the overview's four produce three, which is why the
            // overview rows have an extra field.
            Assert.Equal(expected, string.Join("|", texts));
        }

        [Theory]
        [InlineData("overview", "Keine Notiz vorhanden.")]
        [InlineData("street", "Keine Notiz vorhanden.")]
        [InlineData("visit", "Keine Notiz vorhanden.")]
        [InlineData("person", "Keine Notiz vorhanden.")]
        [InlineData("event", "Keine Beschreibung vorhanden.")]
        public void NoteText_BlankGivesThePlaceholder(string vm, string placeholder)
        {
            // Each view model becomes a function from note to text, so the same three inputs run
            // against all of them; the event uses Description in place of Note.
            Func<string, string> text = vm switch
            {
                "overview" => n => new GroupOverviewViewModel { Note = n }.NoteText,
                "street" => n => new StreetDetailViewModel { Note = n }.NoteText,
                "visit" => n => new VisitDetailViewModel { Note = n }.NoteText,
                "person" => n => new PersonViewModel { Note = n }.NoteText,
                _ => n => new EventDetailViewModel { Description = n }.DescriptionText
            };
            // Both null and whitespace must give the placeholder, while a real note must come back
            // unchanged.
            Assert.Equal((placeholder, placeholder, "Hund im Hof"), (text(null), text(" "), text("Hund im Hof")));
        }

        /// <summary>
        /// The title appears only for Partial; Odd with a null title still gives "Ungerade". In
        /// these rows the button shows for Partial and Odd only, and only the InProgress row
        /// expects a non-empty icon.
        /// </summary>
        [Theory]
        [InlineData(AssignmentType.Partial, StreetState.None, "Nr. 1-20", "Nr. 1-20|Straße beginnen|True|")]
        [InlineData(AssignmentType.Odd, StreetState.InProgress, null, "Ungerade|Straße abschließen|True|\uE908")]
        [InlineData(AssignmentType.Complete, StreetState.Completed, "", "Komplett|Straße abgeschlossen|False|")]
        [InlineData(AssignmentType.OnlyVisits, StreetState.None, null, "Nur Besuche|Straße beginnen|False|")]
        public void StreetDetail_AssignmentTitleStateTextAndChangeButton(AssignmentType type, StreetState state, string title, string expected)
        {
            var street = new StreetDetailViewModel { AssignmentType = type, State = state, Title = title };
            // The booleans are joined in their "True" and "False" forms, and the empty icon of the
            // other rows leaves a trailing bar.
            Assert.Equal(expected, Join(new object[] { street.AssignmentTitleString, street.StateString, street.DisplayChangeStateButton, street.ButtonIcon }));
        }

        /// <summary>lineLatitude: -1 no line, 0 a line starting at (0,0), else a line starting there.</summary>
        [Theory]
        [InlineData("street", 0, -1, null, false)]
        [InlineData("street", 0, 0, null, false)]
        [InlineData("street", 0, 48.8, null, true)]
        [InlineData("street", 48.7, -1, null, true)]
        [InlineData("visit", 0, -1, null, false)]
        [InlineData("visit", 0, -1, "0711 1", true)]
        [InlineData("visit", 48.7, -1, null, true)]
        public void MapAndCallButtons_OriginMeansNoLocation(string vm, double latitude, double lineLatitude, string phone, bool expected)
        {
            // A latitude of 0 means the origin (0,0); any other value is paired with longitude
            // 9.1.
            var point = latitude == 0 ? new Position(0, 0) : new Position(latitude, 9.1);
            // Here -1 gives no line and 0 gives a line from the origin to (48.9, 9.3). Any other
            // value starts the line at that latitude. The row with 0 expects false, so a line that
            // starts at the origin counts as no location even though its second point is set.
            var line = lineLatitude < 0 ? null : new[] { new Position(lineLatitude, lineLatitude == 0 ? 0 : 9.2), new Position(48.9, 9.3) }.ToList();
            // A visit at the origin still shows its buttons once a phone number is set.
            Assert.Equal(expected, vm == "street"
                ? new StreetDetailViewModel { Geocoordinate = point, Line = line }.DisplayShowMapButton
                : new VisitDetailViewModel { Geocoordinate = point, PhoneNumber = phone }.IsButtonContainerVisible);
        }

        [Theory]
        [InlineData("text", true)]
        [InlineData("blank", false)]
        [InlineData("null", false)]
        [InlineData("origin", false)]
        [InlineData("position", true)]
        [InlineData("emptyPerson", false)]
        [InlineData("person", true)]
        public void IsNotEmptyConverter_TextsPositionsAndViewModels(string kind, bool expected)
        {
            // Blank text, the origin position and a PersonViewModel without a name all count as
            // empty.
            object value = kind switch
            {
                "text" => "Hauptstraße",
                "blank" => " ",
                "null" => null,
                "origin" => new Position(0, 0),
                "position" => new Position(48.7, 9.1),
                "emptyPerson" => new PersonViewModel(),
                _ => new PersonViewModel { Name = "Tom Berg" }
            };
            Assert.Equal(expected, new IsNotEmptyConverter().Convert(value, typeof(bool), null, null));
        }

        [Theory]
        [InlineData("inverse", true, false)]
        [InlineData("inverse", false, true)]
        [InlineData("tracking", true, "Standortfreigabe beenden")]
        [InlineData("tracking", false, "Standort freigeben")]
        [InlineData("map", true, "Karte ausblenden")]
        [InlineData("map", false, "Karte anzeigen")]
        public void BoolConverters_InverseAndToggleTexts(string converter, bool value, object expected)
        {
            // The expected value is a bool for the inverse converter and a string for the others;
            // Assert.Equal on objects compares them by value.
            IValueConverter c = converter == "inverse" ? new InverseBoolConverter() : converter == "tracking" ? new TrackingActiveTextConverter() : (IValueConverter)new ShowMapTextConverter();
            Assert.Equal(expected, c.Convert(value, typeof(object), null, null));
        }

        [Fact]
        public void HtmlLabelConverter_TextSpansAndTappableLink()
        {
            // The input mixes bold, a line break, an encoded ampersand in the link and a
            // non-breaking space inside the link text.
            var html = "Hallo <b>Welt</b>,<br/>siehe <a class=\"x\" href=\"https://127.0.0.1/info?a=1&amp;b=2\">unsere&nbsp;Seite</a>.";
            var spans = ((FormattedString)new HtmlLabelConverter().Convert(html, typeof(FormattedString), null, null)).Spans;
            // Three spans are expected: the bold word is merged into the first span, br becomes a
            // newline, &nbsp; becomes U+00A0, and the link text forms the middle span.
            Assert.Equal("Hallo Welt,\nsiehe |unsere\u00a0Seite|.", string.Join("|", spans.Select(s => s.Text)));
            // Only the link span is underlined.
            Assert.Equal(new[] { TextDecorations.None, TextDecorations.Underline, TextDecorations.None }, spans.Select(s => s.TextDecorations));

            // The console is swapped so the launch can be read; the finally block restores it even
            // if Execute throws, so later output is not lost.
            var output = Console.Out;
            var captured = new StringWriter();
            Console.SetOut(captured);
            try
            {
                ((TapGestureRecognizer)spans[1].GestureRecognizers.Single()).Command.Execute(null);
            }
            finally
            {
                Console.SetOut(output);
            }
            // The launched URL has &amp; decoded to &.
            Assert.Contains("Launcher: https://127.0.0.1/info?a=1&b=2", captured.ToString());
        }
    }
}
