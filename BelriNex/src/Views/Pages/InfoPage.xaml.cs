/*
 * Builds the info tab entirely in code. It has a contact person card with message and call
 * buttons, a campaign centre card with a map that can be toggled, and two legend cards, all in a
 * scroll view below a snackbar. The constructor resolves services, builds the view tree, registers
 * for app model changes and then maps the given model into an InfoViewModel for binding. Each
 * later model change repeats that mapping. Snackbar events are received only while the page is on
 * screen, and Dispose removes both registrations.
 */
using System;
using Autofac;
using AutoMapper;
using BelriNex.Models;
using BelriNex.Resx;
using BelriNex.Services;
using BelriNex.Services.Communication;
using BelriNex.Services.Connectivity;
using BelriNex.Services.Events;
using BelriNex.Services.Notifications;
using BelriNex.Utils;
using BelriNex.ViewModels;
using BelriNex.Views.Elements;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPage : ContentPage, IAppModelObserver, IEventObserver
    {
        private Snackbar Snackbar;
        private PersonContainer ContactPersonContainer;
        private AddressContainer CampaignCentreContainer;
        private MapContainer MapContainer;

        /// <summary>
        /// These are static, so all InfoPage instances share them, and each new instance reassigns
        /// them from the container.
        /// </summary>
        private static IMapper _mapper;
        private static IAppModelProvider _appModelProvider;
        private static IEventService _eventService;
        private static IConnectivity _connectivity;
        private static ICommunicationService _communication;

        public InfoPage(AppModel model)
        {
            _mapper = DependencyInjection.Container.Resolve<IMapper>();
            _appModelProvider = DependencyInjection.Container.Resolve<IAppModelProvider>();
            _eventService = DependencyInjection.Container.Resolve<IEventService>();
            _connectivity = DependencyInjection.Container.Resolve<IConnectivity>();
            _communication = DependencyInjection.Container.Resolve<ICommunicationService>();
            // This must run before NotifyAppModelChanged, which writes to the containers and
            // Snackbar created here.
            InitializeComponent();
            _appModelProvider.Register(this);
            NotifyAppModelChanged(model);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Registering here and unregistering in OnDisappearing limits snackbar events to the
            // page while it is shown.
            _eventService.Register(this);
        }

        protected override void OnDisappearing()
        {
            _eventService.UnRegister(this);
            base.OnDisappearing();
        }

        public void EventTriggered(IEvent e)
        {
            // This is an exact type comparison, so a subclass of DisplaySnackbarEvent does not
            // match.
            if (e.GetType() == typeof(DisplaySnackbarEvent))
            {
                Snackbar.Open(((DisplaySnackbarEvent)e).DisplayMessage, string.Empty, 4000);
            }
        }

        /// <summary>
        /// The InfoViewModel set here is replaced by the mapped one in NotifyAppModelChanged. The
        /// bindings below on contactButtons, showMapButton and MapContainer resolve against the
        /// page's binding context through inheritance.
        /// </summary>
        private void InitializeComponent()
        {
            Title = AppResources.MainTabsTitleInfo;
            BindingContext = new InfoViewModel();

            Snackbar = new Snackbar { AutomationId = "Snackbar" };

            ContactPersonContainer = new PersonContainer();

            Button messageButton = new Button
            {
                Text = AppResources.MessageButtonLabel,
                AutomationId = "MessageButton",
                Margin = GetResource<Thickness>("ThicknessRightBig")
            };
            messageButton.Clicked += MessageButton_OnClicked;

            Button callButton = new Button
            {
                Text = AppResources.CallButtonLabel,
                AutomationId = "CallButton"
            };
            callButton.Clicked += CallButton_OnClicked;

            StackLayout contactButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = GetResource<Thickness>("ThicknessRightMedium")
            };
            contactButtons.SetBinding(IsVisibleProperty,
                new Binding("ContactPerson.PhoneNumber", converter: GetResource<IValueConverter>("IsNotEmptyConverter")));
            contactButtons.Children.Add(messageButton);
            contactButtons.Children.Add(callButton);

            Card contactPersonCard = new Card
            {
                BackgroundColor = GetResource<Color>("ColorLightWhite"),
                AutomationId = "ContactPersonCard",
                SeparatorColor = GetResource<Color>("ColorCreme"),
                Container = ContactPersonContainer,
                ButtonContainer = contactButtons
            };
            contactPersonCard.SetValue(Card.TitleProperty, AppResources.InfoContactPersonCardTitle);
            contactPersonCard.SetValue(Card.IsSeparatorVisibleProperty, true);

            CampaignCentreContainer = new AddressContainer
            {
                AutomationId = "AddressContainer",
                Margin = GetResource<Thickness>("ThicknessLeftMediumTop4")
            };

            Button showMapButton = new Button { AutomationId = "ShowMapButton" };
            showMapButton.SetBinding(IsVisibleProperty, "DisplayShowMapButton");
            showMapButton.SetBinding(Button.TextProperty,
                new Binding("MapVisible", converter: GetResource<IValueConverter>("ShowMapTextConverter")));
            showMapButton.Clicked += ShowMapButton_OnClicked;

            Card campaignCentreCard = new Card
            {
                BackgroundColor = GetResource<Color>("ColorLightWhite"),
                AutomationId = "CampaignCentreCard",
                Container = CampaignCentreContainer,
                ButtonContainer = showMapButton
            };
            campaignCentreCard.SetValue(Card.TitleProperty, AppResources.InfoCampaignCentreCardTitle);

            MapContainer = new MapContainer
            {
                AutomationId = "MapContainer",
                HeightRequest = 200d
            };
            MapContainer.SetBinding(IsVisibleProperty, "MapVisible");

            StackLayout assignmentsLegend = new StackLayout
            {
                Margin = GetResource<Thickness>("ThicknessLeftMediumTop4"),
                Spacing = GetResource<double>("Double16")
            };
            assignmentsLegend.Children.Add(CreateSubtitleLabel(AppResources.InfoAssignmentsLegendCardSubtitle));
            assignmentsLegend.Children.Add(CreateLegendRow(
                CreateChip(AppResources.AssignmentTypeComplete), AppResources.AssignmentTypeCompleteDescription));
            assignmentsLegend.Children.Add(CreateLegendRow(
                CreateChip(AppResources.AssignmentTypeEven), AppResources.AssignmentTypeEvenDescription));
            assignmentsLegend.Children.Add(CreateLegendRow(
                CreateChip(AppResources.AssignmentTypeOdd), AppResources.AssignmentTypeOddDescription));
            assignmentsLegend.Children.Add(CreateLegendRow(
                CreateChip(AppResources.AssignmentTypePartial), AppResources.AssignmentTypePartialDescription));
            assignmentsLegend.Children.Add(CreateLegendRow(
                CreateChip(AppResources.AssignmentTypeOnlyVisits), AppResources.AssignmentTypeOnlyVisitsDescription));
            assignmentsLegend.Children.Add(CreateLegendRow(
                CreateChip(AppResources.AssignmentTypeOnlyVisitsBlessingWishes),
                AppResources.AssignmentTypeOnlyVisitsBlessingWishesDescription));

            Card assignmentsLegendCard = new Card
            {
                BackgroundColor = GetResource<Color>("ColorWhite"),
                AutomationId = "AssignmentsLegendCard",
                SeparatorColor = GetResource<Color>("ColorLightCreme"),
                Container = assignmentsLegend
            };
            assignmentsLegendCard.SetValue(Card.TitleProperty, AppResources.InfoLegendCardTitle);
            assignmentsLegendCard.SetValue(Card.IsSeparatorVisibleProperty, true);

            StackLayout statesLegend = new StackLayout
            {
                Margin = GetResource<Thickness>("ThicknessLeftMediumTop4"),
                Spacing = GetResource<double>("Double12")
            };
            statesLegend.Children.Add(CreateSubtitleLabel(AppResources.InfoStatesLegendCardSubtitle));
            statesLegend.Children.Add(CreateLegendRow(CreateIcon("MarkerIcon"), AppResources.IconMarkerDescription));
            statesLegend.Children.Add(CreateLegendRow(CreateIcon("NoMarkerIcon"), AppResources.IconNoMarkerDescription));
            statesLegend.Children.Add(CreateLegendRow(CreateIcon("ThreeDotsIcon"), AppResources.IconThreeDotsDescription));
            statesLegend.Children.Add(CreateLegendRow(CreateIcon("CheckIcon"), AppResources.IconCheckDescription));

            Card statesLegendCard = new Card
            {
                BackgroundColor = GetResource<Color>("ColorWhite"),
                AutomationId = "StatesLegendCard",
                Container = statesLegend
            };
            statesLegendCard.SetValue(Card.TitleProperty, AppResources.InfoLegendCardTitle);

            StackLayout cards = new StackLayout();
            cards.Children.Add(contactPersonCard);
            cards.Children.Add(campaignCentreCard);
            cards.Children.Add(MapContainer);
            cards.Children.Add(assignmentsLegendCard);
            cards.Children.Add(statesLegendCard);

            ScrollView scrollView = new ScrollView { Content = cards };

            StackLayout root = new StackLayout();
            root.Children.Add(Snackbar);
            root.Children.Add(scrollView);

            Content = root;
        }

        private static T GetResource<T>(string key)
        {
            // Throws if the key is missing from the application resources or the value is not of
            // type T.
            // OnPlatform values are unwrapped through their implicit conversion.
            object value = Application.Current.Resources[key];
            return value is OnPlatform<T> onPlatform ? (T) onPlatform : (T) value;
        }

        private static Label CreateSubtitleLabel(string text)
        {
            return new Label
            {
                Text = text,
                FontFamily = GetResource<string>("SansSerifMedium"),
                FontSize = GetResource<double>("FontSizeDefault")
            };
        }

        private static View CreateChip(string text)
        {
            Chip chip = new Chip();
            chip.SetValue(Chip.TextProperty, text);
            chip.ChipColor = GetResource<Color>("ColorLightWhite");
            chip.Margin = GetResource<Thickness>("ThicknessRight12");
            return chip;
        }

        private static View CreateIcon(string iconPath)
        {
            Icon icon = new Icon();
            // The icon's own BindingContext is bound to the named property of the inherited
            // context, so "CheckIcon" binds to the CheckIcon property of the page's view model.
            icon.SetBinding(BindingContextProperty, iconPath);
            icon.Margin = GetResource<Thickness>("ThicknessRight12");
            return icon;
        }

        private static StackLayout CreateLegendRow(View symbol, string description)
        {
            StackLayout row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(symbol);
            row.Children.Add(new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = description,
                FontFamily = GetResource<string>("SansSerif"),
                FontSize = GetResource<double>("FontSizeSmall"),
                TextColor = GetResource<Color>("ColorAsche")
            });
            return row;
        }

        private async void MessageButton_OnClicked(object sender, EventArgs e)
        {
            InfoViewModel viewModel = (InfoViewModel) BindingContext;
            // This button is visible only while ContactPerson.PhoneNumber passes the
            // IsNotEmptyConverter binding on contactButtons.
            await _communication.Message(viewModel.ContactPerson.PhoneNumber);
        }

        private async void CallButton_OnClicked(object sender, EventArgs e)
        {
            InfoViewModel viewModel = (InfoViewModel) BindingContext;
            await _communication.Call(viewModel.ContactPerson.PhoneNumber);
        }

        private void ShowMapButton_OnClicked(object sender, EventArgs e)
        {
            InfoViewModel viewModel = (InfoViewModel) BindingContext;

            // When showing the map, the coordinate is set before MapVisible becomes true, so the
            // map opens on the current centre location. Hiding the map leaves the last coordinate
            // in place.
            if (!viewModel.MapVisible)
            {
                MapContainer.Geocoordinate = viewModel.CampaignCentreLocation;
                viewModel.MapVisible = true;
            }
            else
            {
                viewModel.MapVisible = false;
            }
        }

        public void NotifyAppModelChanged(AppModel appModel)
        {
            // Each change yields a new view model. The null-conditional accesses below give the
            // containers a null context if mapping returns null.
            InfoViewModel viewModel = _mapper.Map<AppModel, InfoViewModel>(appModel);
            BindingContext = viewModel;
            // The containers keep the view models their XAML sets, so they get theirs here.
            ContactPersonContainer.BindingContext = viewModel?.ContactPerson;
            CampaignCentreContainer.BindingContext = viewModel?.CampaignCentre;
            // The snackbar text is cleared only when access is Internet or ConstrainedInternet.
            // With any other value the current text stays.
            if (_connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet &&
                _connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.ConstrainedInternet) return;
            Snackbar.Text = null;
        }

        public void NotifyGroupChanged(string groupId)
        {
            // The info page shows nothing group related.
        }

        public void Dispose()
        {
            // The event registration may already have been removed by OnDisappearing before this
            // call.
            _appModelProvider.UnRegister(this);
            _eventService.UnRegister(this);
        }
    }
}
