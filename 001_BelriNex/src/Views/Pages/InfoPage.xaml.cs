using System;
using Autofac;
using BelriNex.Resx;
using BelriNex.Services;
using BelriNex.ViewModels;
using BelriNex.Views.Elements;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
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

        public InfoPage()
        {
            InitializeComponent();
        }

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
            return (T) Application.Current.Resources[key];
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
            // Binds the icon's context to the page view model property named by iconPath, so each
            // name must exist on InfoViewModel.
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
            await viewModel.OpenSmsAsync();
        }

        private async void CallButton_OnClicked(object sender, EventArgs e)
        {
            InfoViewModel viewModel = (InfoViewModel) BindingContext;
            await viewModel.OpenPhoneDialerAsync();
        }

        private async void ShowMapButton_OnClicked(object sender, EventArgs e)
        {
            InfoViewModel viewModel = (InfoViewModel) BindingContext;
            // Assumes the map container always holds a Map; any other content makes this cast
            // throw.
            Map map = (Map) MapContainer.Content;

            // The map is drawn only when it is about to be shown, so hiding it never redraws; each
            // show draws again.
            if (!viewModel.MapVisible)
            {
                await viewModel.DrawMapAsync(map);
                // Setting IsVisible locally replaces the "MapVisible" binding on this property, so
                // later changes to MapVisible no longer show or hide the container.
                MapContainer.SetValue(IsVisibleProperty, true);
            }
            else
            {
                MapContainer.SetValue(IsVisibleProperty, false);
            }
        }

        public void Update(Type type, RefreshFlags flags)
        {
            // While offline, nothing changes, so any snackbar message stays until an update
            // arrives with a connection.
            if (!InternetConnectionHelper.IsConnected) return;
            Snackbar.Text = null;
        }

        public void Dispose()
        {
            // Detaches from both services; the page does not attach itself here.
            IocContainer.Current.Resolve<AppModelUpdateService>().DetachObserver(this);
            IocContainer.Current.Resolve<EventService>().DetachObserver(this);
        }
    }
}
