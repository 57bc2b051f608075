/*
 * Serves as a tabbed base page whose drop-down menu offers location tracking, logout and the legal
 * pages. Each menu action is exposed as an ICommand whose lambda calls a private method. Tracking
 * changes come back as TrackingStateEvent through the event service, which sets the bindable
 * IsTrackingActive. A missing location permission is turned into a platform-specific warning.
 */
using System;
using System.Resources;
using System.Windows.Input;
using Autofac;
using BelriNex.Attributes;
using BelriNex.Resx;
using BelriNex.Services;
using BelriNex.Services.Events;
using BelriNex.Services.Location;
using BelriNex.Services.Networking;
using BelriNex.Services.Notifications;
using BelriNex.Utils;
using Xamarin.Forms;
using Naxam.Controls.Forms;
using Xamarin.Essentials;
using Application = Xamarin.Forms.Application;

namespace BelriNex.Views.Pages
{
	public class TopTabbedPageDropDown : TopTabbedPage, IEventObserver
	{
		private static ILocationTrackingService _locationTracking;
		private static IEventService _eventService;
		private static IErrorHandler _errorHandler;

		/// <summary>
		/// Defaults to false and is set only from TrackingStateEvent.
		/// </summary>
		public static readonly BindableProperty IsTrackingActiveProperty = BindableProperty.Create(
			"IsTrackingActive",
			typeof(bool),
			typeof(TopTabbedPageDropDown), false,
			BindingMode.OneWay);

		public bool IsTrackingActive
		{
			get => (bool) GetValue(IsTrackingActiveProperty);
			set => SetValue(IsTrackingActiveProperty, value);
		}
		
		/// <summary>
		/// Each read of these properties builds a new Command instance.
		/// </summary>
		public ICommand TrackingCommand => new Command(x => { ToggleTracking(); });

		public ICommand LogoutCommand => new Command(x => { Logout(); });
		public ICommand TosCommand => new Command(x => { NavigateToTos(); });
		public ICommand PrivacyCommand => new Command(x => { NavigateToPrivacy(); });
		public ICommand ImprintCommand => new Command(x => { NavigateToImprint(); });

		private readonly ResourceManager _rm = new ResourceManager(typeof(AppResources));

		/// <summary>
		/// Protected, so only subclasses construct it; each construction registers the instance as
		/// an observer and overwrites the shared static services.
		/// </summary>
		protected TopTabbedPageDropDown()
		{
			_locationTracking = DependencyInjection.Container.Resolve<ILocationTrackingService>();
			_eventService = DependencyInjection.Container.Resolve<IEventService>();
			_errorHandler = DependencyInjection.Container.Resolve<IErrorHandler>();
			_eventService.Register(this);
		}

		public void EventTriggered(IEvent e)
		{
			switch (e.GetType())
			{
			case { } eventType when eventType == typeof(TrackingStateEvent):
				IsTrackingActive = ((TrackingStateEvent) e).TrackingState;
				break;
			}
		}

		private async void ToggleTracking()
		{
			try
			{
				// The tracking button state is not changed here; it waits for the resulting
				// TrackingStateEvent.
				await _locationTracking.ToggleTracking();
			}
			catch (PermissionException)
			{
				var warningMsg = _rm.GetString("ErrorStartTrackingNoPermission");
				// Fills ###REPLACE_SNIPPET### with the iOS text on iOS and with the Android text
				// on every other platform.
				if (Device.RuntimePlatform == "iOS")
				{
					warningMsg = warningMsg.Replace("###REPLACE_SNIPPET###",
						_rm.GetString("ErrorStartTrackingNoPermissionIOSSnippet"));
				}
				else
				{
					warningMsg = warningMsg.Replace("###REPLACE_SNIPPET###",
						_rm.GetString("ErrorStartTrackingNoPermissionAndroidSnippet"));
				}
				_errorHandler.HandleWarning(warningMsg);
			}
		}

		private void Logout()
		{
			// Logout itself runs in whichever observers react to this notification.
			_eventService.NotifyObserversStartLogout();
		}

		private void NavigateToTos()
		{
			NavigateToLegalPage(LegalTypes.TosType);
		}

		private void NavigateToPrivacy()
		{
			NavigateToLegalPage(LegalTypes.PrivacyType);
		}

		private void NavigateToImprint()
		{
			NavigateToLegalPage(LegalTypes.ImprintType);
		}

		private async void NavigateToLegalPage(LegalTypes type)
		{
			await Navigation.PushAsync(new LegalPage {Type = type});
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the back press as handled, so on the root page nothing is
			// popped and the default back behaviour is suppressed.
			if (Navigation.NavigationStack.Count < 2)
			{
				return true;
			}

			return base.OnBackButtonPressed();
		}
	}
}
