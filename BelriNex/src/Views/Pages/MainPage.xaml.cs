/*
 * Hosts the app's three tabs and handles events from the event service: authentication results,
 * reload requests, error and warning messages, logout requests and a request to open the logs
 * page. The constructor resolves the services from the container, registers the page as an
 * observer, starts from a placeholder model and fills the tabs. The first appearance asks the
 * authentication service to check the user. The resulting AuthenticationStateEvent then either
 * loads data or clears state and shows a login page modally. Loaded models reach other views
 * through the model provider, while clearing updates the tab pages directly.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using BelriNex.Exceptions;
using BelriNex.Resx;
using BelriNex.Services.Authentication;
using BelriNex.Services.Events;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelriNex.Utils;
using Autofac;
using BelriNex.Services.Domain;
using BelriNex.Models;
using BelriNex.Services;
using Acr.UserDialogs;
using BelriNex.Services.Networking;
using BelriNex.Services.Location;
using BelriNex.Services.Notifications;
using BelriNex.Services.Permissions;
using BelriNex.Services.Logging;
using BelriNex.Views.Elements;
using BelriNex.Attributes;

namespace BelriNex.Views.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainPage : TabbedPage, IEventObserver
	{
		/// <summary>
		/// These services are static, so each new MainPage overwrites the instances resolved by an
		/// earlier one.
		/// </summary>
		private static IAuthenticationService _authService;
		private static IAppService _appService;
		private static IAppModelProvider _appModelProvider;
		private static IUserDialogs _dialogs;
		private static IErrorHandler _errorHandler;
		private static ILocationTrackingService _locationTracking;
		private static IEventService _eventService;
		private static IPushNotificationService _pushNotification;
		private static IAppLogger _appLogger;
		private static IPermissionService _permission;
		private readonly ResourceManager _rm = new ResourceManager(typeof(AppResources));
		/// <summary>
		/// Placeholder used before the first load and after clearing; it holds a single group with
		/// a blank name and id "-1".
		/// </summary>
		private readonly AppModel _emptyModel = new AppModel { Groups = new List<GroupModel> { new GroupModel { Name = " ", Id = "-1" } } };
		/// <summary>
		/// Built once and reused each time the error-report consent is still unset.
		/// </summary>
		private readonly DialogPage _dialogIsErrorReportSendingAllowed;
		private AppModel _appModel;
		/// <summary>
		/// Set only after the authentication check returns, so later appearances skip the check.
		/// </summary>
		private bool _alreadyAppeared;

		public MainPage()
		{
			_authService = DependencyInjection.Container.Resolve<IAuthenticationService>();
			_appService = DependencyInjection.Container.Resolve<IAppService>();
			_appModelProvider = DependencyInjection.Container.Resolve<IAppModelProvider>();
			_dialogs = DependencyInjection.Container.Resolve<IUserDialogs>();
			_errorHandler = DependencyInjection.Container.Resolve<IErrorHandler>();
			_locationTracking = DependencyInjection.Container.Resolve<ILocationTrackingService>();
			_eventService = DependencyInjection.Container.Resolve<IEventService>();
			_pushNotification = DependencyInjection.Container.Resolve<IPushNotificationService>();
			_appLogger = DependencyInjection.Container.Resolve<IAppLogger>();
			_permission = DependencyInjection.Container.Resolve<IPermissionService>();
			_eventService.Register(this);
			_appModel = _emptyModel;
			_dialogIsErrorReportSendingAllowed = new DialogPage
			{
				Html = _rm.GetString("DialogErrorReportSendingAllowedText"),
				PositiveButtonLabel = _rm.GetString("AcceptLabel"),
				NegativeButtonLabel = _rm.GetString("DeclineLabel")
			};
			_dialogIsErrorReportSendingAllowed.ButtonClickedEvent += DialogIsErrorReportSendingAllowedOnButtonClickedEvent;
			// SetTabs must follow InitializeComponent because HomeTab, VisitTab and InfoTab come
			// from the XAML. It is async void, so the constructor does not wait for the pushes.
			InitializeComponent();
			SetTabs();
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			if (_alreadyAppeared)
				return;

			await _authService.IsAuthenticated(this);

			_alreadyAppeared = true;
		}

		/// <summary>
		/// Dispatch compares exact runtime types, so a subclass of one of these events matches no
		/// branch. Because this is async void, the raiser cannot await or catch anything here.
		/// </summary>
		public async void EventTriggered(IEvent e)
		{
			if (e.GetType() == typeof(AuthenticationStateEvent)) {
				// check permission to send error logs
				var isErrorReportSendingAllowedSet = await _permission.IsErrorReportSendingAllowedSet();
				// When consent is unset, the dialog is shown modally and this handler waits until
				// it disappears. Waiting happens on a pool thread through Task.Run, so the UI
				// thread stays free to run the dialog. The button handler stores the choice.
				if (!isErrorReportSendingAllowedSet) {
					_appLogger.WriteLog("Es konte nicht festgestellt werden, ob Fehlerberichte versendet werden dürfen.");
					var dialogPage = new NavigationPageClearBackground(_dialogIsErrorReportSendingAllowed);
					using var waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
					dialogPage.Disappearing += (sender2, e2) => waitHandle.Set();
					await Navigation.PushModalAsync(dialogPage);
					await Task.Run(() => waitHandle.WaitOne());
				}
				var authenticated = ((AuthenticationStateEvent)e).AuthenticationState;
				var sender = ((AuthenticationStateEvent)e).Sender;
				var authResult = ((AuthenticationStateEvent)e).AuthenticationResult;

				// The consent step above runs even for events from other senders; only the steps
				// below are skipped.
				if (sender == this) { // ignore invalid sender
					if (authenticated) { // authentication was successful
						// LoadData's default hideLoading=true hides this indicator on success and
						// on most failures.
						_dialogs.ShowLoading("", MaskType.Black); // dialog will be hidden in LoadData-method after data was loaded
						_appLogger.WriteLog("Nutzer ist authentifiziert.");
						var result = await LoadData(false);
						// Tracking restart and push registration run only when the model was
						// actually fetched.
						if (result == true) {
							await _locationTracking.RestartTrackingIfPreviouslyRunning();
							await _pushNotification.EnsureRegistration();
						}
					}
					else { // sign out was performed or login has failed
						_appLogger.WriteLog("Nutzer ist nicht authentifiziert.");
						var message = "";
						// Only Canceled and NoInternetConnection produce a message; any other
						// result opens the login page with an empty one.
						switch (authResult) {
							case AuthenticationResult.Canceled:
								message = _rm.GetString("WarningLogoutStart") + _rm.GetString("WarningLogoutReasonCanceled");
								break;
							case AuthenticationResult.NoInternetConnection:
								message = _rm.GetString("WarningLogoutStart") + _rm.GetString("WarningLogoutReasonNoInternet");
								break;
						}
						ClearDataAndNavigate(new NavigationPageClearBackground(new LoginPage(this, message)));
					}
				}
			}
			else if (e.GetType() == typeof(ReloadDataEvent)) {
				// Bypasses the cache and leaves the loading indicator alone. Completion is
				// announced even when loading failed, because the result is ignored.
				await LoadData(true, false);
				_eventService.NotifyObserversReloadDataFinished();
			}
			else if (e.GetType() == typeof(DisplayErrorEvent)) {
				var message = ((DisplayErrorEvent)e).DisplayMessage;
				_dialogs.Alert(message, _rm.GetString("ErrorDialogHeader"));
			}
			else if (e.GetType() == typeof(DisplayWarningEvent)) {
				var message = ((DisplayWarningEvent)e).DisplayMessage;
				_dialogs.Alert(message, _rm.GetString("WarningDialogHeader"));
			}
			else if (e.GetType() == typeof(StartLogoutEvent)) {
				// The indicator stays visible until some path calls HideLoading, such as
				// ClearDataAndNavigate.
				_dialogs.ShowLoading("", MaskType.Black);
				await _authService.SignOut(this);
			}
			else if (e.GetType() == typeof(NavigateToLogsPageEvent)) {
				NavigateToLogsPage();
			}
		}

		/// <summary>
		/// Steps run in this order: drop the stored model, reset to the placeholder, stop tracking,
		/// remove the push token, push the placeholder into the tabs, hide loading, then show the
		/// page modally. Callers do not wait for it to finish.
		/// </summary>
		private async void ClearDataAndNavigate(Page newPage)
		{
			_appLogger.WriteLog("Daten werden gelöscht und zur " + newPage.GetType() + " navigiert.");
			await _appService.DismissAppModel();
			_appModel = _emptyModel;
			await _locationTracking.StopTracking();
			await _pushNotification.RemovePushToken();
			ClearData();
			_dialogs.HideLoading();
			await Navigation.PushModalAsync(newPage);
		}

		/// <summary>
		/// Returns true only if the model was fetched. For the two authentication errors,
		/// ClearDataAndNavigate hides loading itself, whatever hideLoading is.
		/// </summary>
		private async Task<bool> LoadData(bool dismissCache, bool hideLoading = true)
		{
			try {
				_appLogger.WriteLog("Daten werden geladen.");
				_appModel = await _appService.Get(dismissCache);
			}
			catch (NoInternetConnectionException) {
				if (hideLoading)
					_dialogs.HideLoading();
				_errorHandler.DisplayException(_rm.GetString("ErrorLoadDataNoInternet"));
				return false;
			}
			catch (MissingAuthenticationException) {
				ClearDataAndNavigate(new NavigationPageClearBackground(new LoginPage(this, "")));
				return false;
			}
			catch (NotAuthorizedException) {
				ClearDataAndNavigate(new NotAuthorizedPage(this));
				return false;
			}
			catch (Exception ex) {
				if (hideLoading)
					_dialogs.HideLoading();
				await _errorHandler.HandleException(ex, _rm.GetString("ErrorLoadDataUnspecific"));
				return false;
			}

			// Observers see the new model before the loading indicator is hidden.
			_appModelProvider.NotifyObserversAppModelChanged(_appModel);
			if (hideLoading)
				_dialogs.HideLoading();
			return true;
		}

		private async void SetTabs()
		{
			// Each tab page is constructed with the placeholder, because _appModel is still
			// _emptyModel here.
			await HomeTab.Navigation.PushAsync(new HomePage(_appModel));
			await VisitTab.Navigation.PushAsync(new VisitPage(_appModel));
			await InfoTab.Navigation.PushAsync(new InfoPage(_appModel));
		}

		/// <summary>
		/// The casts need each tab's current page to be the root page that SetTabs pushed.
		/// </summary>
		private void ClearData()
		{
			((HomePage)HomeTab.CurrentPage).NotifyAppModelChanged(_appModel);
			((VisitPage)VisitTab.CurrentPage).NotifyAppModelChanged(_appModel);
			((InfoPage)InfoTab.CurrentPage).NotifyAppModelChanged(_appModel);
		}

		/// <summary>
		/// CurrentPage is the newly selected tab, so any pages stacked on that tab are popped back
		/// to its root.
		/// </summary>
		protected override async void OnCurrentPageChanged()
		{
			// pop to root on any tab/page change
			if (CurrentPage.Navigation.NavigationStack != null && CurrentPage.Navigation.NavigationStack.Count > 1)
				await CurrentPage.Navigation.PopToRootAsync();
			base.OnCurrentPageChanged();
		}

		private async void NavigateToLogsPage()
		{
			// Pushes onto the tabbed page's own navigation rather than onto a tab's stack.
			await Navigation.PushAsync(new LogsPage());
		}

		private void DialogIsErrorReportSendingAllowedOnButtonClickedEvent(object sender, EventArgs e)
		{
			// The positive button grants permission to send error reports, and the negative button
			// refuses it.
			_permission.SetErrorReportSendingAllowed(((DialogEventArgs)e).PositiveButtonClicked);
		}
	}
}
