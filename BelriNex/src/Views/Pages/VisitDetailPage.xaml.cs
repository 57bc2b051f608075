/*
 * Shows one visit's details and lets the user toggle a map, phone the contact and save whether the
 * visit was met. The constructor resolves services from the Autofac container, then maps the
 * VisitModel to a VisitDetailViewModel that becomes the binding context, which the click handlers
 * read back. Saving calls the visit service, updates the model's state, re-maps the view model and
 * shows a snackbar; on failure it hides the loading mask and shows a localized error instead. The
 * page listens to the event service only while it is on screen.
 */
using AutoMapper;
using BelriNex.Exceptions;
using BelriNex.Models;
using BelriNex.Resx;
using BelriNex.Services;
using BelriNex.Services.Communication;
using BelriNex.Services.Domain;
using BelriNex.Services.Events;
using BelriNex.Services.Networking;
using BelriNex.Services.Notifications;
using BelriNex.Utils;
using BelriNex.ViewModels;
using System;
using System.Resources;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitDetailPage: ContentPage, IEventObserver
    {
        private readonly VisitModel _visit;
        private readonly string _groupId;
        private readonly ResourceManager _rm;

        /// <summary>
        /// These fields are static, so every instance shares them and each constructor overwrites
        /// them with fresh resolutions from the container.
        /// </summary>
        private static IMapper _mapper;
        private static IVisitService _visitService;
        private static Acr.UserDialogs.IUserDialogs _dialogs;
        private static IErrorHandler _errorHandler;
        private static IEventService _eventService;
        private static ICommunicationService _communication;

        public VisitDetailPage (VisitModel visit, string groupId)
        {
            // Localized texts are looked up by key through this manager, mainly for the save
            // messages.
            _rm = new ResourceManager(typeof(AppResources));

            _mapper       = DependencyInjection.Container.Resolve<IMapper>();
            _visitService = DependencyInjection.Container.Resolve<IVisitService>();
            _dialogs      = DependencyInjection.Container.Resolve<Acr.UserDialogs.IUserDialogs>();
            _errorHandler = DependencyInjection.Container.Resolve<IErrorHandler>();
            _eventService = DependencyInjection.Container.Resolve<IEventService>();
            _communication= DependencyInjection.Container.Resolve<ICommunicationService>();
            _visit = visit;
            _groupId = groupId;

            // InitializeComponent creates the named XAML elements, so it must run before
            // SetBindingContext, which writes to MapContainer.
            InitializeComponent ();
            SetBindingContext();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Registering here and unregistering on disappearing means snackbar events reach this
            // page only while it is shown.
            _eventService.Register(this);
        }

        protected override void OnDisappearing()
        {
            _eventService.UnRegister(this);
            base.OnDisappearing();
        }

        public void EventTriggered(IEvent e)
        {
            // The exact type is compared, so a subclass of DisplaySnackbarEvent would not match.
            if (e.GetType() == typeof(DisplaySnackbarEvent))
                Snackbar.Open(((DisplaySnackbarEvent)e).DisplayMessage, String.Empty, 4000);
        }

        private void SetBindingContext()
        {
            // With no visit, the binding context stays unset and the map gets no coordinate.
            if (_visit == null)
                return;

            // Each call builds a new view model from the model, so a changed State shows after
            // saving, while values set only on the old view model are not carried over.
            BindingContext = _mapper.Map<VisitModel, VisitDetailViewModel>(_visit);
            MapContainer.Geocoordinate = ((VisitDetailViewModel)BindingContext).Geocoordinate;
        }

        private void ShowMapButton_OnClicked(Object sender, EventArgs e)
        {
            var viewmodel = ((VisitDetailViewModel)BindingContext);
            viewmodel.MapVisible = !viewmodel.MapVisible;
        }

        private void CallButton_OnClicked(Object sender, EventArgs e)
        {
            Call(((VisitDetailViewModel)BindingContext).PhoneNumber);
        }

        private async void SaveButton_OnClicked(Object sender, EventArgs e)
        {
            // With no visit there is nothing to save.
            if (_visit == null)
                return;

            _dialogs.ShowLoading("", Acr.UserDialogs.MaskType.Black);

            // The template holds a placeholder that is swapped for the wording for a blessing wish
            // or for a plain visit; each error message below uses the same swap.
            var message = _rm.GetString("SnackbarMessageVisitFinished");
            if (_visit.IsBlessingWish)
                message = message.Replace(_rm.GetString("MessagesPlaceholderVisit"), _rm.GetString("MessagesPlaceholderVisitReplacementBlessingWish"));
            else
                message = message.Replace(_rm.GetString("MessagesPlaceholderVisit"), _rm.GetString("MessagesPlaceholderVisitReplacementVisit"));

            // Only a completed visit gets an icon-font glyph; a not-met result shows the message
            // with no icon.
            var icon = String.Empty;
            try
            {
                // The local State is set only after the awaited call returns, so a failed save
                // leaves the model unchanged.
                if (((VisitDetailViewModel)BindingContext).VisitMet)
                {
                    await _visitService.SetVisitCompleted(_visit.Id, _groupId);
                    _visit.State = VisitState.Completed;
                    icon = "\uE908";
                }
                else
                {
                    await _visitService.SetVisitNotMet(_visit.Id, _groupId);
                    _visit.State = VisitState.NotMet;
                }
            }
            catch (NoInternetConnectionException)
            {
                _dialogs.HideLoading();

                var displayMessage = _rm.GetString("ErrorSaveVisitNoInternet");
                if (_visit.IsBlessingWish)
                    displayMessage = displayMessage.Replace(_rm.GetString("MessagesPlaceholderVisit"), _rm.GetString("MessagesPlaceholderVisitReplacementBlessingWish"));
                else
                    displayMessage = displayMessage.Replace(_rm.GetString("MessagesPlaceholderVisit"), _rm.GetString("MessagesPlaceholderVisitReplacementVisit"));

                _errorHandler.DisplayException(displayMessage);
                return;
            }
            catch (ConflictException)
            {
                _dialogs.HideLoading();

                var displayMessage = _rm.GetString("ErrorSaveVisitConflict");
                if (_visit.IsBlessingWish)
                    displayMessage = displayMessage.Replace(_rm.GetString("MessagesPlaceholderVisit"), _rm.GetString("MessagesPlaceholderVisitReplacementBlessingWish"));
                else
                    displayMessage = displayMessage.Replace(_rm.GetString("MessagesPlaceholderVisit"), _rm.GetString("MessagesPlaceholderVisitReplacementVisit"));

                _errorHandler.DisplayException(displayMessage);
                return;
            }
            catch (Exception ex)
            {
                _dialogs.HideLoading();

                var displayMessage = _rm.GetString("ErrorSaveVisitUnspecific");
                if (_visit.IsBlessingWish)
                    displayMessage = displayMessage.Replace(_rm.GetString("MessagesPlaceholderVisit"), _rm.GetString("MessagesPlaceholderVisitReplacementBlessingWish"));
                else
                    displayMessage = displayMessage.Replace(_rm.GetString("MessagesPlaceholderVisit"), _rm.GetString("MessagesPlaceholderVisitReplacementVisit"));

                // Only this unspecific path passes the exception itself to the handler and awaits
                // it.
                await _errorHandler.HandleException(ex, displayMessage);
                return;
            }

            // Re-mapping picks up the new State before the mask is hidden and the snackbar shows
            // for 2750 ms.
            SetBindingContext();

            _dialogs.HideLoading();
            Snackbar.Open(message, icon, 2750);
        }

        /// <summary>
        /// Being async void lets the click handler start the call without awaiting it.
        /// </summary>
        private async void Call(String number)
        {
            await _communication.Call(number);
        }
    }
}
