/*
 * Checks the model rules that need no server: street state and chips, visit titles and chips, time
 * slot titles, the checked reads of SecureStorageProvider and the view models the AutoMapper
 * profile builds. Theory rows give their inputs as short strings that helpers turn into models,
 * and results are compared as bar-joined strings or tuples, so one assertion covers several
 * properties. Times enter through Away, so each expected clock text shows that the code converts
 * to local wall-clock time instead of reading the value's own offset. RulesBase switches both
 * cultures to invariant when a test instance is built and puts the previous ones back in Dispose,
 * which xUnit calls after each test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using BelriNex.Models;
using BelriNex.Models.Authentication;
using BelriNex.Services.Storage;
using BelriNex.ViewModels;
using BelriNex.ViewModels.Elements;
using Xamarin.Forms.Maps;
using Xunit;

namespace BelriNex.Tests.Testing
{
    /// <summary>Invariant culture for fixed day names ("Mon"); the texts come from the German AppResources.</summary>
    public abstract class RulesBase : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so these hold the cultures from
        /// before the switch, for Dispose to restore.
        /// </summary>
        private readonly CultureInfo _culture = CultureInfo.CurrentCulture, _uiCulture = CultureInfo.CurrentUICulture;

        protected RulesBase() => CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;

        /// <summary>
        /// xUnit disposes each test class instance after its test, so the culture change lasts for
        /// one test only.
        /// </summary>
        public void Dispose() => (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (_culture, _uiCulture);

        /// <summary>A fixed moment, e.g. "2020-01-06T10:00+01:00".</summary>
        protected static DateTimeOffset At(string text) => DateTimeOffset.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>The moment whose local wall clock is the given one, written with another offset than the local one.</summary>
        protected static DateTimeOffset? Away(string localClock)
        {
            // A null clock stands for a missing time, so theory rows can pass null for an absent
            // start or end.
            if (localClock == null) return null;
            // DateTime.Parse yields an unspecified kind, which this constructor treats as local,
            // so the offset is the machine's own for that date.
            var local = new DateTimeOffset(DateTime.Parse(localClock, CultureInfo.InvariantCulture));
            // Same instant, offset moved three hours further from zero: at a local offset of
            // +01:00, 09:00 becomes 05:00-02:00; at +00:00 it becomes 12:00+03:00. Code that
            // showed the offset's own clock would then miss the expected texts.
            return local.ToOffset(local.Offset + TimeSpan.FromHours(local.Offset > TimeSpan.Zero ? -3 : 3));
        }

        /// <summary>
        /// Joins with a bar, e.g. Gerade and Besuche give "Gerade|Besuche"; an empty sequence gives
        /// an empty string.
        /// </summary>
        protected static string Join(IEnumerable<object> parts) => string.Join("|", parts);
    }

    public class ModelRulesTests : RulesBase
    {
        /// <summary>"Wish" is a blessing wish (no period); other tokens are the states of visits with a period.</summary>
        private static StreetModel Street(AssignmentType type, string visits, string title = null) => new StreetModel
        {
            AssignmentType = type,
            Title = title,
            Visits = visits?.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(v => v == "Wish"
                ? new VisitModel()
                : new VisitModel { State = Enum.Parse<VisitState>(v), VisitPeriodStart = Away("2020-01-06 09:00") }).ToList()
        };

        /// <summary>
        /// For OnlyVisits the stored value is overridden: no visits give Completed, only Completed
        /// and NotMet give Completed, None beside Completed gives InProgress, and None beside a
        /// blessing wish gives None even over a stored Completed. Other types return what was
        /// stored.
        /// </summary>
        [Theory]
        [InlineData(AssignmentType.OnlyVisits, null, StreetState.None, StreetState.Completed)]
        [InlineData(AssignmentType.OnlyVisits, "None,Wish", StreetState.Completed, StreetState.None)]
        [InlineData(AssignmentType.OnlyVisits, "Completed,NotMet", StreetState.None, StreetState.Completed)]
        [InlineData(AssignmentType.OnlyVisits, "None,Completed", StreetState.None, StreetState.InProgress)]
        [InlineData(AssignmentType.Complete, "None", StreetState.InProgress, StreetState.InProgress)]
        public void StreetState_OnlyVisitsFollowsItsVisits_OthersKeepTheStoredState(AssignmentType type, string visits, StreetState stored, StreetState expected)
        {
            var street = Street(type, visits);
            street.State = stored;
            Assert.Equal(expected, street.State);
        }

        /// <summary>
        /// Complete shows only its type; Even and Odd add a visits chip that reads Segenswünsche
        /// once a blessing wish is among the visits; Partial shows its title, an empty visit list
        /// adding nothing; OnlyVisits drops the title and uses one combined chip.
        /// </summary>
        [Theory]
        [InlineData(AssignmentType.Complete, null, null, "Komplett")]
        [InlineData(AssignmentType.Even, "None", null, "Gerade|Besuche")]
        [InlineData(AssignmentType.Odd, "None,Wish", null, "Ungerade|Segenswünsche")]
        [InlineData(AssignmentType.Partial, "", "Nr. 1-20", "Nr. 1-20")]
        [InlineData(AssignmentType.OnlyVisits, "None", "Nr. 1-20", "Nur Besuche")]
        [InlineData(AssignmentType.OnlyVisits, "Wish", null, "Nur Segenswünsche")]
        public void StreetChips_ByAssignmentTypeAndVisits(AssignmentType type, string visits, string title, string expected)
        {
            Assert.Equal(expected, Join(Street(type, visits, title).Chips));
        }

        /// <summary>
        /// A null or empty forename is left out of the title; chips are the house number, if any,
        /// then the period as local clock times, just the start when the end is missing; a visit
        /// without period is a blessing wish and gets Segenswunsch instead.
        /// </summary>
        [Theory]
        [InlineData(Salutation.Mrs, "Susanne", "Künne", "12", "2020-01-06 09:00", "2020-01-06 10:00", "Frau Susanne Künne", "12|09:00 - 10:00", false)]
        [InlineData(Salutation.Family, null, "Künne", "3a", null, null, "Familie Künne", "3a|Segenswunsch", true)]
        [InlineData(Salutation.Mr, "", "Kern", null, "2020-01-06 09:00", null, "Herr Kern", "09:00", false)]
        public void Visit_TitleChipsAndBlessingWish(Salutation salutation, string forename, string surname, string house, string start, string end, string title, string chips, bool wish)
        {
            var visit = new VisitModel { Salutation = salutation, Forename = forename, Surname = surname, HouseNumber = house, VisitPeriodStart = Away(start), VisitPeriodEnd = Away(end) };
            Assert.Equal((title, chips, wish), (visit.Title, Join(visit.Chips), visit.IsBlessingWish));
        }

        /// <summary>
        /// An end on the start's day shows only its time, an end on another day repeats weekday and
        /// date; a start alone stands without dash, an end alone follows a leading dash, and no
        /// times give an empty title.
        /// </summary>
        [Theory]
        [InlineData("2020-01-06 10:00", "2020-01-06 14:00", "Mon, 06.01.2020 10:00 - 14:00")]
        [InlineData("2020-01-06 22:00", "2020-01-07 02:00", "Mon, 06.01.2020 22:00 - Tue, 07.01.2020 02:00")]
        [InlineData("2020-01-06 10:00", null, "Mon, 06.01.2020 10:00")]
        [InlineData(null, "2020-01-07 02:00", "- Tue, 07.01.2020 02:00")]
        [InlineData(null, null, "")]
        public void TimeSlot_FormattedTitleInLocalTime(string start, string end, string expected)
        {
            var slot = new TimeSlotModel { Start = Away(start), End = Away(end) };
            Assert.Equal(expected, slot.GetFormattedTitle());
        }

        [Fact]
        public async Task SecureStorageProvider_MissingKeySchemaCheckAndRoundTrip()
        {
            var provider = new SecureStorageProvider(new Services.Storage.SecureStorage());
            // A new key per run, so no value left under a fixed key can pass the missing-key
            // checks.
            var key = "rules-" + Guid.NewGuid().ToString("N");
            // A missing key reads as the type's default: 0 for long, and null below for a class,
            // also in the checked read.
            Assert.Equal(0L, await provider.Get<long>(key));
            Assert.Null(await provider.Get<User>(key, true));

            var user = new User { AccessToken = "a", RefreshToken = "r", IdentityToken = "i", AccessTokenExpiration = At("2030-01-06T10:00+01:00") };
            await provider.Store(key, user);
            var read = await provider.Get<User>(key, true);
            // Every token and the expiration come back equal after a store and a checked read.
            Assert.Equal((user.AccessToken, user.RefreshToken, user.IdentityToken, user.AccessTokenExpiration),
                (read.AccessToken, read.RefreshToken, read.IdentityToken, read.AccessTokenExpiration));

            // An object of another shape: the plain read still yields a User, while the checked
            // read gives null, as it does for the array stored next.
            await provider.Store(key, new { Token = "x" });
            Assert.NotNull(await provider.Get<User>(key));
            Assert.Null(await provider.Get<User>(key, true));
            await provider.Store(key, new[] { 1 });
            Assert.Null(await provider.Get<User>(key, true));

            // After Clear the key reads as missing again.
            await provider.Clear(key);
            Assert.Null(await provider.Get<string>(key));
        }

        /// <summary>
        /// One mapper from the app's MappingProfile, built once and shared by both mapping tests.
        /// </summary>
        private static readonly IMapper Mapper = new Mapper(new MapperConfiguration(cfg => cfg.AddProfile(new MappingProfile())));

        [Fact]
        public void MappingProfile_GreetingNamesAndGroupNote()
        {
            // The greeting wraps the forename as "Hallo …!".
            Assert.Equal("Hallo Lilly!", Mapper.Map<AppModel, HomeViewModel>(new AppModel { CurrentAttendantForename = "Lilly" }).CurrentAttendantGreeting);
            // Attendants join forename and surname, take the first of their phone numbers and a
            // fixed icon glyph; carolers and persons join the two names the same way.
            var attendant = Mapper.Map<AttendantModel, AttendantViewModel>(new AttendantModel { Forename = "Lilly", Surname = "Sommer", PhoneNumbers = new[] { "0711 1", "0711 2" } });
            Assert.Equal(("Lilly Sommer", "0711 1", "\ue913"), (attendant.Name, attendant.PhoneNumber, attendant.Icon));
            Assert.Equal("Rita Kern", Mapper.Map<CarolerModel, CarolerViewModel>(new CarolerModel { Forename = "Rita", Surname = "Kern", PhoneNumbers = new string[0] }).Name);
            Assert.Equal("Tom Berg", Mapper.Map<PersonModel, PersonViewModel>(new PersonModel { Forename = "Tom", Surname = "Berg", PhoneNumbers = new string[0] }).Name);

            // The group overview's note is the group's description; the name does not enter it.
            Assert.Equal("Treffpunkt Kirche", Mapper.Map<GroupModel, GroupOverviewViewModel>(new GroupModel { Name = "Blaubären", Description = "Treffpunkt Kirche" }).Note);
        }

        [Fact]
        public void MappingProfile_TimeSlotStreetAndVisitDetails()
        {
            // The title matches the model's formatted title, and Start and End show local clock
            // times although Away gave them another offset.
            var slot = Mapper.Map<TimeSlotModel, TimeSlotViewModel>(new TimeSlotModel { Start = Away("2020-01-06 10:00"), End = Away("2020-01-06 14:00") });
            Assert.Equal(("Mon, 06.01.2020 10:00 - 14:00", "10:00", "14:00"), (slot.Title, slot.Start?.ToString("HH:mm"), slot.End?.ToString("HH:mm")));

            var street = Mapper.Map<StreetModel, StreetDetailViewModel>(new StreetModel
            {
                Street = "Hauptstraße", AssignmentType = AssignmentType.Even, State = StreetState.InProgress,
                Geocoordinate = new GeocoordinateModel { Latitude = 48.7, Longitude = 9.1 },
                Line = new LineModel { Geocoordinates = new[] { new GeocoordinateModel { Latitude = 48.8, Longitude = 9.2 } } }
            });
            // An Even street gets the Besuche header, its point and each line point as map
            // Positions, its state passed on, and NotScheduled true for this model.
            Assert.Equal(("Besuche", new Position(48.7, 9.1), new Position(48.8, 9.2), StreetState.InProgress, true),
                (street.VisitsHeader, street.Geocoordinate, street.Line.Single(), street.State, street.NotScheduled));

            // Without forename the title is salutation and surname; VisitMet is true for Completed
            // and false for NotMet, and with no end the time text is the start alone.
            var visit = Mapper.Map<VisitModel, VisitDetailViewModel>(new VisitModel { Salutation = Salutation.Mrs, Surname = "Künne", State = VisitState.Completed, VisitPeriodStart = Away("2020-01-06 09:00") });
            Assert.Equal(("Frau Künne", true, "09:00"), (visit.Title, visit.VisitMet, visit.TimeSlotTimes));
            Assert.False(Mapper.Map<VisitModel, VisitDetailViewModel>(new VisitModel { State = VisitState.NotMet }).VisitMet);
        }
    }
}
