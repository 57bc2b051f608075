/*
 * Registers AutoMapper maps that turn login, app, group, time-slot, attendant, caroler, person,
 * address, event, street, visit, geocoordinate and campaign data into the view models and display
 * types the screens bind to. The constructor calls one private method per area, and each method
 * adds CreateMap entries to this profile. Most custom options build display text by joining
 * localized strings from the shared ResourceManager field with model values, or read colors from
 * the application's resource dictionary by key. These MapFrom lambdas run when an object is
 * mapped, not when the profile is built, so both resource sources must be available at mapping
 * time.
 */
using System.Linq;
using System.Resources;
using System.Text;
using AutoMapper;
using IdentityModel.OidcClient;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

using BelriNex.Attributes;
using BelriNex.Models;
using BelriNex.Models.Authentication;
using BelriNex.Resx;
using BelriNex.ViewModels;
using BelriNex.ViewModels.Elements;

namespace BelriNex
{
    /// <summary>
    /// Mapping profile for Automapper to create view models
    /// </summary>
    public class MappingProfile : Profile
    {
        /// <summary>
        /// Shared by every text-building map below; GetString resolves each key against the current
        /// UI culture at the moment a mapping runs, so the joined strings follow the active
        /// language rather than the culture present when the profile was created.
        /// </summary>
        private readonly ResourceManager rm = new ResourceManager(typeof(AppResources));

        /// <summary>
        /// Every source and destination pair registered by the calls below is distinct, so their
        /// order does not change the result; adding a second map for an existing pair in any of
        /// these methods would conflict with the first.
        /// </summary>
        public MappingProfile()
        {
            // LoginResult to User has no custom options, so a User member is filled only when
            // AutoMapper finds a LoginResult member with a matching name.
            this.CreateUserViewModelMaps();
            // The home greeting is the prefix resource, then CurrentAttendantForename, then the
            // suffix resource; for a forename of "Anna" the result is prefix + "Anna" + suffix,
            // and a null forename adds nothing, leaving prefix + suffix.
            this.CreateCampaignViewModelMaps();
            // GroupModel feeds both an overview (RecentEventStart from RecentEvent.Start, Note
            // from Description) and a time-slot header (GroupName from Name); MemberPeriodModel to
            // GroupInfoViewModel relies on matching names only.
            this.CreateGroupViewModelMaps();
            // Both attendant maps build the name as Forename, the "EmptySpace" resource and
            // Surname, so "Anna" and "Meyer" become "Anna" + separator + "Meyer". The cell map
            // also sets Id explicitly, writes a fixed glyph and frame color into the nested Icon
            // through ForPath, and reads its colors by resource key. The detail map takes the
            // first entry of PhoneNumbers, or the default value when that list is empty.
            this.CreateAttendantViewModelMaps();
            // Caroler maps mirror the attendant maps field for field but use a different glyph and
            // the lighter frame and separator color keys. Because both feed the same
            // PersonCellViewModel type, these values are what tell the two kinds of people apart
            // in a shared list.
            this.CreateCarolerViewModelMaps();
            // PersonViewModel gets the same joined name and first-phone rule as attendants and
            // carolers, but no icon is set.
            this.CreatePersonViewModelMaps();
            // AddressViewModel is filled purely by matching member names with AddressModel.
            this.CreateAddressViewModelMaps();
            // GroupModel to EventOverviewViewModel is convention-only. For events, the cell map
            // uses fixed colors and a fixed glyph. The icon-cell map hides the separator and
            // builds exactly one chip from the text of StartTime, the "EmptySpace" resource and
            // the "TimeUnit" resource; a StartTime of 18 gives "18" + separator + unit.
            // EventDetailViewModel uses matching names only.
            this.CreateEventViewModelMaps();
            // In the street icon cell, the glyph comes from State.GetIcon() and the title from the
            // Street member. In the street detail, Line takes Line.Geocoordinates, and
            // VisitsHeader uses the blessing-wishes header when HasBlessingWishes is true and the
            // visits header otherwise. StreetsViewModel comes from GroupModel by convention, and
            // period cards get fixed background and separator colors.
            this.CreateStreetViewModelMaps();
            // Visit cell colors depend on State. With None, the title is ColorWhite, the chip text
            // ColorBlack and the icon ColorAsche. With Completed, they are ColorWhiteOpaque,
            // ColorBlackOpaque and ColorAscheOpaque. Any other state gets the opaque title and
            // chip colors but keeps ColorAsche for the icon. VisitMet in the detail view is true
            // only for Completed.
            this.CreateVisitViewModelMaps();
            // Position has no custom options here, so AutoMapper must match GeocoordinateModel
            // member names to Position's members or constructor parameters.
            // StreetDetailViewModel.Line, taken from Line.Geocoordinates, may be converted through
            // this map if the member types differ.
            this.CreateCoordinateViewModelMaps();
            // The info view reads its three values from CampaignInformation, using the centre
            // itself, its Marker as the location, and the contact person. Where a destination
            // member type differs from its source type, AutoMapper converts it through another map
            // registered in this profile.
            this.CreateInfoViewModelMaps();
        }

        /// <summary>
        /// Create user view model maps
        /// </summary>
        private void CreateUserViewModelMaps()
        {
            // Login result to user
            this.CreateMap<LoginResult, User>();
        }

        /// <summary>
        /// Create campaign view model maps
        /// </summary>
        private void CreateCampaignViewModelMaps()
        {
            // Campaign view model maps
            this.CreateMap<AppModel, HomeViewModel>()
            .ForMember(dest => dest.CurrentAttendantGreeting, opt => opt.MapFrom(src => new StringBuilder()
            .Append(this.rm.GetString("HomeAttendantGreetingPrefix"))
            .Append(src.CurrentAttendantForename)
            .Append(this.rm.GetString("HomeAttendantGreetingSuffix"))
            .ToString()));
        }

        /// <summary>
        /// Create group view model maps
        /// </summary>
        private void CreateGroupViewModelMaps()
        {
            // Group view model maps
            this.CreateMap<GroupModel, GroupOverviewViewModel>()
            .ForMember(dest => dest.RecentEventStart, opt => 
            opt.MapFrom(src => src.RecentEvent.Start))
            .ForMember(dest => dest.Note, opt =>
            opt.MapFrom(src => src.Description));

            // Time slot view model maps
            this.CreateMap<GroupModel, GroupInfoTimeSlotViewModel>()
            .ForMember(dest => dest.GroupName, opt =>
            opt.MapFrom(src => src.Name));
            // Title is produced by calling GetFormattedTitle() on each time slot as it is mapped.
            // Start and End are taken from StartLocal and EndLocal rather than from any same-named
            // members.
            this.CreateMap<TimeSlotModel, TimeSlotViewModel>()
            .ForMember(dest => dest.Title, opt =>
            opt.MapFrom(src => src.GetFormattedTitle()))
            .ForMember(dest => dest.Start, opt =>
            opt.MapFrom(src => src.StartLocal))
            .ForMember(dest => dest.End, opt =>
            opt.MapFrom(src => src.EndLocal));

            // Group info view model maps
            this.CreateMap<MemberPeriodModel, GroupInfoViewModel>();
        }

        /// <summary>
        /// Create attendant view model maps
        /// </summary>
        private void CreateAttendantViewModelMaps()
        {
            // Team members view model maps
            this.CreateMap<AttendantModel, PersonCellViewModel>()
            .ForMember(dest => dest.Id, opt => 
            opt.MapFrom(src => src.Id))
            .ForMember(dest => dest.Title, opt => 
            opt.MapFrom(src => new StringBuilder()
            .Append(src.Forename)
            .Append(this.rm.GetString("EmptySpace"))
            .Append(src.Surname)
            .ToString()))
            .ForPath(dest => dest.Icon.Icon, 
            opt => opt.MapFrom(src => "\ue913"))
            .ForPath(dest => dest.Icon.FrameColor, 
            opt => opt.MapFrom(src => (Color)Application.Current.Resources["ColorWhite"]))
            .ForMember(dest => dest.SeparatorColor, 
            opt => opt.MapFrom(src => (Color)Application.Current.Resources["ColorCreme"]))
            .ForMember(dest => dest.ButtonColor, 
            opt => opt.MapFrom(src => (Color)Application.Current.Resources["ColorAsche"]));

            // Attendant view model maps
            this.CreateMap<AttendantModel, AttendantViewModel>()
            .ForMember(dest => dest.Name, opt =>
            opt.MapFrom(src => new StringBuilder()
            .Append(src.Forename)
            .Append(this.rm.GetString("EmptySpace"))
            .Append(src.Surname)
            .ToString()))
            .ForMember(dest => dest.PhoneNumber, opt =>
            opt.MapFrom(src => src.PhoneNumbers.FirstOrDefault()))
            .ForMember(dest => dest.Icon, opt =>
            opt.MapFrom(src => "\ue913"));
        }

        /// <summary>
        /// Create caroler view model maps
        /// </summary>
        private void CreateCarolerViewModelMaps()
        {
            // Dallalix team members view model maps
            this.CreateMap<CarolerModel, PersonCellViewModel>()
            .ForMember(dest => dest.Id, opt =>
            opt.MapFrom(src => src.Id))
            .ForMember(dest => dest.Title, opt =>
            opt.MapFrom(src => new StringBuilder()
            .Append(src.Forename)
            .Append(this.rm.GetString("EmptySpace"))
            .Append(src.Surname)
            .ToString()))
            .ForPath(dest => dest.Icon.Icon,
            opt => opt.MapFrom(src => "\ue914"))
            .ForPath(dest => dest.Icon.FrameColor,
            opt => opt.MapFrom(src => (Color)Application.Current.Resources["ColorLightWhite"]))
            .ForMember(dest => dest.SeparatorColor,
            opt => opt.MapFrom(src => (Color)Application.Current.Resources["ColorLightCreme"]))
            .ForMember(dest => dest.ButtonColor,
            opt => opt.MapFrom(src => (Color)Application.Current.Resources["ColorAsche"]));

            // Caroler view model maps
            this.CreateMap<CarolerModel, CarolerViewModel>()
            .ForMember(dest => dest.Name, opt =>
            opt.MapFrom(src => new StringBuilder()
            .Append(src.Forename)
            .Append(this.rm.GetString("EmptySpace"))
            .Append(src.Surname)
            .ToString()))
            .ForMember(dest => dest.PhoneNumber, opt =>
            opt.MapFrom(src => src.PhoneNumbers.FirstOrDefault()))
            .ForMember(dest => dest.Icon, opt =>
            opt.MapFrom(src => "\ue914"));
        }

        /// <summary>
        /// Create person view model maps
        /// </summary>
        private void CreatePersonViewModelMaps()
        {
            // Person view model maps
            this.CreateMap<PersonModel, PersonViewModel>()
            .ForMember(dest => dest.Name, opt =>
            opt.MapFrom(src => new StringBuilder()
            .Append(src.Forename)
            .Append(this.rm.GetString("EmptySpace"))
            .Append(src.Surname)
            .ToString()))
            .ForMember(dest => dest.PhoneNumber, opt =>
            opt.MapFrom(src => src.PhoneNumbers.FirstOrDefault()));
        }

        /// <summary>
        /// Create address view model maps
        /// </summary>
        private void CreateAddressViewModelMaps()
        {
            // Address view model maps
            this.CreateMap<AddressModel, AddressViewModel>();
        }

        /// <summary>
        /// Create event view model maps
        /// </summary>
        private void CreateEventViewModelMaps()
        {
            // Event stats view model maps
            this.CreateMap<GroupModel, EventOverviewViewModel>();

            // Event cell view model maps
            this.CreateMap<EventModel, EventCellViewModel>()
            .ForMember(dest => dest.BackgroundColor, 
            opt => opt.MapFrom(src => (Color)Application.Current.Resources["ColorWhite"]))
            .ForMember(dest => dest.SeparatorColor, 
            opt => opt.MapFrom(src => (Color)Application.Current.Resources["ColorCreme"]))
            .ForPath(dest => dest.Icon.Icon, 
            opt => opt.MapFrom(src => "\ue903"));

            // Event icon cell view model maps
            this.CreateMap<EventModel, IconCellViewModel>()
            .ForMember(dest => dest.IsSeparatorVisible, 
            opt => opt.MapFrom(src => false))
            .ForPath(dest => dest.Icon.Icon, 
            opt => opt.MapFrom(src => "\ue903"))
            .ForMember(dest => dest.Chips, 
            opt => opt.MapFrom(src => 
            new System.Collections.Generic.List<string> {
                new StringBuilder()
            .Append(src.StartTime)
            .Append(this.rm.GetString("EmptySpace"))
            .Append(this.rm.GetString("TimeUnit"))
            .ToString()
            }));

            // Event details
            this.CreateMap<EventModel, EventDetailViewModel>();
        }

        /// <summary>
        /// Creates the street view model maps
        /// </summary>
        private void CreateStreetViewModelMaps()
        {
            // Street stats view model maps
            this.CreateMap<GroupModel, StreetsViewModel>();

            // Period view model maps
            this.CreateMap<StreetPeriodModel, StreetPeriodCardViewModel>()
            .ForMember(dest => dest.BackgroundColor, 
            opt => opt.MapFrom(
                src => (Color)Application.Current.Resources["ColorLightWhite"]))
            .ForMember(dest => dest.SeparatorColor, 
            opt => opt.MapFrom(
                src => (Color)Application.Current.Resources["ColorCreme"]));

            // Street cell view model maps
            this.CreateMap<StreetModel, IconCellViewModel>()
            .ForPath(dest => dest.Icon.Icon, 
            opt => opt.MapFrom(
                src => src.State.GetIcon()))
            .ForMember(dest => dest.Title, opt =>
            opt.MapFrom(src => src.Street))
            .ForMember(dest => dest.SeparatorColor, 
            opt => opt.MapFrom(
                src => (Color)Application.Current.Resources["ColorCreme"]));

            // Street details
            this.CreateMap<StreetModel, StreetDetailViewModel>()
            .ForMember(dest => dest.Line, 
            opt => opt.MapFrom(
                src => src.Line.Geocoordinates))
            .ForMember(dest => dest.VisitsHeader, 
            opt => opt.MapFrom(
                src => src.HasBlessingWishes ? 
                this.rm.GetString("StreetDetailBlessingWishesHeader") : 
                this.rm.GetString("StreetDetailVisitsHeader")));
        }

        /// <summary>
        /// Creates the visit view model maps
        /// </summary>
        private void CreateVisitViewModelMaps()
        {
            // Visit cell view model maps
            this.CreateMap<VisitModel, IconCellViewModel>()
            .ForPath(dest => dest.Icon.Icon, 
            opt => opt.MapFrom(
                src => src.State.GetIcon()))
            .ForMember(dest => dest.SeparatorColor, 
            opt => opt.MapFrom(
                src => (Color)Application.Current.Resources["ColorDarkCreme"]))
            .ForMember(dest => dest.TitleColor,
            opt => opt.MapFrom(
                src => src.State == VisitState.None ?
                (Color)Application.Current.Resources["ColorWhite"] :
                (Color)Application.Current.Resources["ColorWhiteOpaque"]))
            .ForMember(dest => dest.ButtonColor,
            opt => opt.MapFrom(
                src => (Color)Application.Current.Resources["ColorWhite"]))
            .ForMember(dest => dest.ChipTextColor,
            opt => opt.MapFrom(
                src => src.State == VisitState.None ?
                (Color)Application.Current.Resources["ColorBlack"] :
                (Color)Application.Current.Resources["ColorBlackOpaque"]))
            .ForPath(dest => dest.Icon.IconColor,
            opt => opt.MapFrom(
                src => src.State == VisitState.Completed ?
                (Color)Application.Current.Resources["ColorAscheOpaque"] :
                (Color)Application.Current.Resources["ColorAsche"]));

            // Visit details
            this.CreateMap<VisitModel, VisitDetailViewModel>()
            .ForMember(dest => dest.VisitMet,
            opt => opt.MapFrom(src => src.State == VisitState.Completed));
        }

        /// <summary>
        /// Creates the map & coordinate view model maps
        /// </summary>
        private void CreateCoordinateViewModelMaps()
        {
            // Geocoordinate to position view model maps
            this.CreateMap<GeocoordinateModel, Position>();
        }

        /// <summary>
        /// Create info view model maps
        /// </summary>
        private void CreateInfoViewModelMaps()
        {
            // Info view model maps
            this.CreateMap<AppModel, InfoViewModel>()
            .ForMember(dest => dest.CampaignCentre,
            opt => opt.MapFrom(src => src.CampaignInformation.CampaignCentre))
            .ForMember(dest => dest.CampaignCentreLocation,
            opt => opt.MapFrom(src => src.CampaignInformation.CampaignCentre.Marker))
            .ForMember(dest => dest.ContactPerson,
            opt => opt.MapFrom(src => src.CampaignInformation.ContactPerson));
        }
    }
}
