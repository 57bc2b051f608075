/*
 * Draws the overview tab from the app model that the provider pushes. On each model change or
 * group switch, it picks a group and maps two view models with AutoMapper: a HomeViewModel for the
 * page and a GroupOverviewViewModel for that group. A missing next street period or next event is
 * filled with a placeholder card. The page registers with the app model provider at construction,
 * but with the event service only while it is shown. Every tap and button handler pushes a detail
 * page for the current group and does nothing while IsRefreshing is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Autofac;
using AutoMapper;
using BelriNex.Attributes;
using BelriNex.Models;
using BelriNex.Resx;
using BelriNex.Services;
using BelriNex.Services.Events;
using BelriNex.Services.Notifications;
using BelriNex.Utils;
using BelriNex.ViewModels;
using BelriNex.ViewModels.Elements;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NavigationEventArgs = BelriNex.Attributes.NavigationEventArgs;

namespace BelriNex.Views.Pages
{
    /// <summary>
    /// Overview tab: the greeting and, for the current group, its next street period, its next
    /// event and its note.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : IAppModelObserver, IEventObserver
    {
        /// <summary>
        /// These fields are static but are set in every constructor, so all HomePage instances
        /// share the services resolved by the most recent construction.
        /// </summary>
        private static IMapper _mapper;
        private static IAppModelProvider _appModelProvider;
        private static IEventService _eventService;
        private readonly ResourceManager _rm = new ResourceManager(typeof(AppResources));
        private AppModel _appModel;
        private GroupModel _group;

        public HomePage(AppModel model)
        {
            // The services are resolved before NotifyAppModelChanged runs at the end, because its
            // DrawView uses _mapper.
            _mapper = DependencyInjection.Container.Resolve<IMapper>();
            _appModelProvider = DependencyInjection.Container.Resolve<IAppModelProvider>();
            _eventService = DependencyInjection.Container.Resolve<IEventService>();
            InitializeComponent();
            // The page registers before the first draw, so any model the provider pushes from then
            // on redraws it. Nothing in this class unregisters it.
            _appModelProvider.Register(this);
            NotifyAppModelChanged(model);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Registered only while visible, like StreetsPage; redrawn so street states changed on
            // pushed pages show.
            _eventService.Register(this);
            // IsRefreshing is cleared on every appearance. A ReloadDataFinishedEvent sent while
            // the page was hidden, and so unregistered, would otherwise leave navigation blocked.
            IsRefreshing = false;
            DrawView();
        }

        protected override void OnDisappearing()
        {
            _eventService.UnRegister(this);
            base.OnDisappearing();
        }

        public void EventTriggered(IEvent e)
        {
            // Types are compared exactly, so a subclass of either event is ignored.
            if (e.GetType() == typeof(DisplaySnackbarEvent))
            {
                // The empty icon string shows no glyph for 4000 ms. A newer message keeps the bar
                // open for its own full time, because Snackbar.Open counts its calls.
                Snackbar.Open(((DisplaySnackbarEvent) e).DisplayMessage, string.Empty, 4000);
            }
            else if (e.GetType() == typeof(ReloadDataFinishedEvent))
            {
                IsRefreshing = false;
            }
        }

        public void NotifyAppModelChanged(AppModel appModel)
        {
            // Without a current group (as in the placeholder model) the first group is shown.
            _appModel = appModel;
            // Example: a model with Group null and Groups [A, B] shows A. A null model leaves
            // _group null, so DrawView binds only the header.
            _group = appModel?.Group ?? appModel?.Groups?.FirstOrDefault();
            DrawView();
        }

        public void NotifyGroupChanged(string groupId)
        {
            // An id that is not in Groups, or a call before any model arrives, sets _group to
            // null. DrawView then keeps the previous overview binding.
            _group = _appModel?.Groups?.FirstOrDefault(x => x.Id == groupId);
            DrawView();
        }

        private void DrawView()
        {
            // The header is rebound on every draw, before the group check, so the greeting updates
            // even when there is no group.
            BindingContext = _mapper.Map<AppModel, HomeViewModel>(_appModel);
            if (_group == null)
            {
                return;
            }

            // The placeholders below are set on this freshly mapped view model, not on _group.
            var overview = _mapper.Map<GroupModel, GroupOverviewViewModel>(_group);
            // Placeholders with Id "-1" stand in for a missing street period or event; taps on
            // them are ignored.
            if (overview.RecentThreeStreets == null)
            {
                // The placeholder period holds one street cell, so the card still shows a row.
                // That cell's Id "-1" is what StreetPeriodCard_OnItemTapped checks.
                overview.RecentThreeStreets = new StreetPeriodCardViewModel
                {
                    Id = "-1",
                    NotScheduled = true,
                    BackgroundColor = (Color) Application.Current.Resources["ColorLightWhite"],
                    Streets = new List<IconCellViewModel>
                    {
                        new IconCellViewModel
                        {
                            Id = "-1",
                            Icon = new IconViewModel
                            {
                                Icon = RegularIcons.ShoppingCart,
                                IconColor = (Color) Application.Current.Resources["ColorAscheOpaque"]
                            },
                            Title = _rm.GetString("NoStreetsCellTitle"),
                            TitleColor = (Color) Application.Current.Resources["ColorBlackOpaque"],
                            ButtonColor = (Color) Application.Current.Resources["ColorTransparent"],
                            IsSeparatorVisible = false
                        }
                    }
                };
            }

            if (overview.RecentEvent == null)
            {
                overview.RecentEvent = new IconCellViewModel
                {
                    Id = "-1",
                    Icon = new IconViewModel
                    {
                        Icon = "\ue903",
                        IconColor = (Color) Application.Current.Resources["ColorAscheOpaque"]
                    },
                    Title = _rm.GetString("NoEventsCellTitle"),
                    TitleColor = (Color) Application.Current.Resources["ColorBlackOpaque"],
                    ButtonColor = (Color) Application.Current.Resources["ColorTransparent"],
                    IsSeparatorVisible = false
                };
            }

            // GroupOverview is bound only after both placeholders are set, so it never gets a null
            // period or null event.
            GroupOverview.BindingContext = overview;
            // The card keeps the view model its XAML sets, so it gets the period here.
            StreetPeriodCard.BindingContext = overview.RecentThreeStreets;
        }

        private async void HeaderCard_OnInfoButtonClicked(object sender, EventArgs e)
        {
            // Navigation is ignored while a refresh is running, as on StreetsPage.
            if (!IsRefreshing && _group != null)
            {
                await Navigation.PushAsync(new GroupInfoTimeSlotPage(_group));
            }
        }

        private async void StreetPeriodCard_OnItemTapped(object sender, EventArgs e)
        {
            // e must be the card's ParentNavigationEventArgs. Its Id is checked before
            // IsRefreshing, and the same cast is repeated below to read ParentId.
            if (e == null || ((ParentNavigationEventArgs) e).Id == "-1" || IsRefreshing)
            {
                return;
            }

            var args = (ParentNavigationEventArgs) e;
            // The street is found in two steps: first the period of _group whose Id equals
            // ParentId, then the street in it with the tapped Id.
            await Navigation.PushAsync(new StreetDetailPage(
                _group.StreetPeriods.FirstOrDefault(x => x.Id == args.ParentId).Streets.FirstOrDefault(y => y.Id == args.Id),
                _group.Id));
        }

        private async void EventItem_OnItemTapped(object sender, EventArgs e)
        {
            // The card shows only the group's next event.
            if (e == null || ((NavigationEventArgs) e).Id == "-1" || IsRefreshing)
            {
                return;
            }

            // The page opens the model's RecentEvent from _group, not anything found through the
            // tapped cell's id.
            await Navigation.PushAsync(new EventDetailPage(_group.RecentEvent));
        }

        private async void MoreButton_OnClicked(object sender, EventArgs e)
        {
            // This button needs only a group, not a next event, so the event list opens even while
            // the placeholder event is shown.
            if (!IsRefreshing && _group != null)
            {
                await Navigation.PushAsync(new EventOverviewPage(_group));
            }
        }
    }
}
