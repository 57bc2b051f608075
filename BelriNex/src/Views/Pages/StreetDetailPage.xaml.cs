/*
 * Shows the details of one street and lets the user move it forward from None to InProgress to
 * Completed. Each draw maps the held StreetModel to a fresh StreetDetailViewModel, passes its
 * coordinates and line to the map container, adds a placeholder visit row when there are no
 * visits, and hides the separator under the last row. A state change calls the street service,
 * writes the new state back to the model only on success, then redraws and opens a snackbar. While
 * the page is visible it is registered with the event service, so DisplaySnackbarEvent messages
 * also appear in its snackbar.
 */
using System;
using System.Linq;
using System.Resources;
using Acr.UserDialogs;
using Autofac;
using AutoMapper;
using BelriNex.Attributes;
using BelriNex.Exceptions;
using BelriNex.Models;
using BelriNex.Resx;
using BelriNex.Services;
using BelriNex.Services.Domain;
using BelriNex.Services.Events;
using BelriNex.Services.Networking;
using BelriNex.Services.Notifications;
using BelriNex.Utils;
using BelriNex.ViewModels;
using BelriNex.ViewModels.Elements;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NavigationEventArgs = BelriNex.Attributes.NavigationEventArgs;

namespace BelriNex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StreetDetailPage: IEventObserver
    {
        /// <summary>
        /// These service fields are static, so every construction resolves them again and all
        /// instances share the most recently resolved services.
        /// </summary>
        private static IMapper _mapper;
        private static IStreetService _streetService;
        private static IUserDialogs _dialogs;
        private static IErrorHandler _errorHandler;
        private static IEventService _eventService;

        /// <summary>
        /// The model is the source each redraw maps from, and a successful state change writes into
        /// it.
        /// </summary>
        private readonly StreetModel _street;
        private readonly string _groupId;

        private readonly ResourceManager _rm = new ResourceManager(typeof(AppResources));

        public StreetDetailPage(StreetModel street, string groupId)
        {
            // Services are resolved before DrawView runs, because drawing needs the mapper.
            _mapper = DependencyInjection.Container.Resolve<IMapper>();
            _streetService = DependencyInjection.Container.Resolve<IStreetService>();
            _dialogs = DependencyInjection.Container.Resolve<IUserDialogs>();
            _errorHandler = DependencyInjection.Container.Resolve<IErrorHandler>();
            _eventService = DependencyInjection.Container.Resolve<IEventService>();

            _street = street;
            _groupId = groupId;

            InitializeComponent();
            DrawView();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Registering here and unregistering in OnDisappearing means the page gets events only
            // while it is shown.
            _eventService.Register(this);

            // The page maps again from the model each time it reappears, so the view reflects the
            // model's current state.
            DrawView();
        }

        protected override void OnDisappearing()
        {
            _eventService.UnRegister(this);
            base.OnDisappearing();
        }

        public void EventTriggered(Services.Events.IEvent e)
        {
            // This compares the exact type, so a subclass of DisplaySnackbarEvent would not open
            // the snackbar.
            if (e.GetType() == typeof(DisplaySnackbarEvent))
                Snackbar.Open(((DisplaySnackbarEvent) e).DisplayMessage, string.Empty, 4000);
        }

        private void DrawView()
        {
            SetBindingContext();

            // When _street is null, SetBindingContext leaves the context unchanged, so a page with
            // no context draws nothing more.
            if (BindingContext == null)
                return;

            SetEmptyVisitItem();

            // This marks only the last row. With three visits, index 2 loses its separator. With
            // only the placeholder, index 0 does.
            for (var i = 0; i < ((StreetDetailViewModel) BindingContext).Visits.Count; i++)
            {
                var cell = ((StreetDetailViewModel) BindingContext).Visits[i];
                if (i == ((StreetDetailViewModel) BindingContext).Visits.Count - 1)
                    cell.IsSeparatorVisible = false;
            }
        }

        private void SetBindingContext()
        {
            if (_street == null)
                return;

            // Each call builds a new view model and replaces the previous binding context.
            BindingContext = _mapper.Map<StreetModel, StreetDetailViewModel>(_street);

            MapContainer.Geocoordinate = ((StreetDetailViewModel) BindingContext).Geocoordinate;
            MapContainer.Line = ((StreetDetailViewModel) BindingContext).Line;
        }

        private void SetEmptyVisitItem()
        {
            // A missing or empty list becomes one placeholder row with Id "-1". Tap handling
            // treats that Id as not navigable.
            if (((StreetDetailViewModel) BindingContext).Visits == null || ((StreetDetailViewModel) BindingContext).Visits.Count == 0)
                ((StreetDetailViewModel) BindingContext).Visits = new[]
                {
                    new IconCellViewModel
                    {
                        Id = "-1",
                        Icon = new IconViewModel
                        {
                            Icon = "\uE901",
                            IconColor = (Color) Application.Current.Resources["ColorAscheOpaque"]
                        },
                        Title = _rm.GetString("NoVisitsCellTitle"),
                        TitleColor = (Color) Application.Current.Resources["ColorWhiteOpaque"],
                        ButtonColor = (Color) Application.Current.Resources["ColorTransparent"]
                    }
                }.ToList();
        }

        private void VisitItem_OnItemTapped(object sender, EventArgs e)
        {
            // The cast assumes the tap arguments are NavigationEventArgs. Taps on the "-1"
            // placeholder are ignored.
            if (e == null || ((NavigationEventArgs) e).Id == "-1")
                return;

            NavigateToVisitDetailPage(((NavigationEventArgs) e).Id);
        }

        private void OnShowMapButtonClicked(object sender, EventArgs e)
        {
            ((StreetDetailViewModel) BindingContext).MapVisible = !((StreetDetailViewModel) BindingContext).MapVisible;
        }

        private async void NavigateToVisitDetailPage(string id)
        {
            // The visit is looked up by id in the model's Visits, not in the view model, and the
            // first match is passed on.
            await Navigation.PushAsync(new VisitDetailPage(_street.Visits.FirstOrDefault(x => x.Id == id), _groupId));
        }

        private async void ChangeStateButtonClicked(object sender, EventArgs e)
        {
            // The loading overlay goes up first, and every exit path below hides it again.
            _dialogs.ShowLoading("", MaskType.Black);

            var displayMessage = string.Empty;
            var icon = string.Empty;

            // Only None and InProgress advance. For any other state the switch does nothing, and
            // the page still redraws and opens the snackbar with an empty message and icon.
            switch (((StreetDetailViewModel) BindingContext).State)
            {
                case StreetState.None:

                    try
                    {
                        // If the call fails, the state stays the same. No-internet and conflict
                        // errors show their own message. Any other exception goes to the error
                        // handler with a general message.
                        await _streetService.SetStreetInProgress(_street.Id, _groupId);
                    }
                    catch (NoInternetConnectionException)
                    {
                        _dialogs.HideLoading();
                        _errorHandler.DisplayException(_rm.GetString("ErrorSetStreetInProgressNoInternet"));
                        return;
                    }
                    catch (ConflictException)
                    {
                        _dialogs.HideLoading();
                        _errorHandler.DisplayException(_rm.GetString("ErrorSetStreetInProgressConflict"));
                        return;
                    }
                    catch (Exception ex)
                    {
                        _dialogs.HideLoading();
                        await _errorHandler.HandleException(ex, _rm.GetString("ErrorSetStreetInProgressUnspecific"));
                        return;
                    }

                    // The model changes only after the service call succeeds, and DrawView then
                    // shows the new state.
                    _street.State = StreetState.InProgress;
                    displayMessage = _rm.GetString("SnackbarMessageStreetStarted");
                    break;

                case StreetState.InProgress:

                    try
                    {
                        // Completion follows the same error handling as starting, with its own
                        // messages for each kind of failure.
                        await _streetService.SetStreetCompleted(_street.Id, _groupId);
                    }
                    catch (NoInternetConnectionException)
                    {
                        _dialogs.HideLoading();
                        _errorHandler.DisplayException(_rm.GetString("ErrorSetStreetCompletedNoInternet"));
                        return;
                    }
                    catch (ConflictException)
                    {
                        _dialogs.HideLoading();
                        _errorHandler.DisplayException(_rm.GetString("ErrorSetStreetCompletedConflict"));
                        return;
                    }
                    catch (Exception ex)
                    {
                        _dialogs.HideLoading();
                        await _errorHandler.HandleException(ex, _rm.GetString("ErrorSetStreetInCompletedUnspecific"));
                        return;
                    }

                    _street.State = StreetState.Completed;
                    displayMessage = _rm.GetString("SnackbarMessageStreetFinished");
                    icon = "\uE908";
                    break;
            }

            // The view is redrawn before the loading overlay is hidden, so the new state is
            // already showing when the overlay goes away.
            DrawView();
            _dialogs.HideLoading();
            Snackbar.Open(displayMessage, icon, 2750);
        }
    }
}
