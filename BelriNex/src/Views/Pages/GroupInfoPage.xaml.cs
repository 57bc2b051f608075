/*
 * Shows a group's attendants and carolers by mapping a MemberPeriodModel into a
 * GroupInfoViewModel, giving each empty list one placeholder row and hiding the separator under
 * each list's last row. The page receives events from the event service only while it is on
 * screen, and opens a snackbar for DisplaySnackbarEvent. Tapping a real row pushes a detail page
 * for the model entry with the same Id. Placeholder rows carry Id "-1" and ignore taps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Autofac;
using AutoMapper;
using BelriNex.Models;
using BelriNex.Resx;
using BelriNex.ViewModels;
using BelriNex.ViewModels.Elements;
using BelriNex.Services.Events;
using BelriNex.Services.Notifications;
using BelriNex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GroupInfoPage : ContentPage, Services.IEventObserver
	{
		/// <summary>
		/// These are static, so each new page resolves them again and overwrites the values that
		/// every instance shares.
		/// </summary>
		private static IMapper _mapper;
		private static IEventService _eventService;

		private readonly MemberPeriodModel _memberPeriod;
		private readonly ResourceManager _rm = new ResourceManager(typeof(AppResources));

		public GroupInfoPage(MemberPeriodModel memberPeriod)
		{
			_mapper = DependencyInjection.Container.Resolve<IMapper>();
			_eventService = DependencyInjection.Container.Resolve<IEventService>();
			_memberPeriod = memberPeriod;

			InitializeComponent();
			// Runs after InitializeComponent so that the BindingContext it sets is applied to the
			// controls the XAML has created.
			DrawView();
		}

		#region Event Handling

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Registering here and unregistering in OnDisappearing means events reach the page
			// only while it is shown.
			_eventService.Register(this);
		}

		protected override void OnDisappearing()
		{
			_eventService.UnRegister(this);
			base.OnDisappearing();
		}

		public void EventTriggered(IEvent e)
		{
			// This is an exact type match, so a subclass of DisplaySnackbarEvent would not open
			// the snackbar.
			if (e.GetType() == typeof(DisplaySnackbarEvent))
			{
				Snackbar.Open(((DisplaySnackbarEvent)e).DisplayMessage, string.Empty, 4000);
			}
		}

		#endregion


		#region DrawView

		private void DrawView()
		{
			SetBindingContext();
			// With no member period there is no view model, so the placeholders and separators are
			// skipped.
			if (BindingContext == null) return;

			SetEmptyAttendantItem();
			SetEmptyCarolerItem();

			SetLastCellSeparatorInvisible(((GroupInfoViewModel)BindingContext).Attendants);
			SetLastCellSeparatorInvisible(((GroupInfoViewModel)BindingContext).Carolers);
		}

		private void SetEmptyAttendantItem()
		{
			if (((GroupInfoViewModel)BindingContext).Attendants == null ||
			    ((GroupInfoViewModel)BindingContext).Attendants.Count == 0)
				((GroupInfoViewModel)BindingContext).Attendants = new List<PersonCellViewModel>
				{
					new PersonCellViewModel
					{
						// "-1" marks the placeholder row. Both tap handlers check for it and do
						// nothing.
						Id = "-1",
						Icon = new IconViewModel
						{
							Icon = ((char)BelriNex.Icons.FontAwesome.User).ToString(),
							IconColor = (Color)Application.Current.Resources["ColorAscheOpaque"]
						},
						Title = _rm.GetString("NoAttendantsCellTitle"),
						TitleColor = (Color)Application.Current.Resources["ColorBlackOpaque"],
						ButtonColor = (Color)Application.Current.Resources["ColorTransparent"]
					}
				};
		}

		private void SetEmptyCarolerItem()
		{
			if (((GroupInfoViewModel)BindingContext).Carolers == null ||
			    ((GroupInfoViewModel)BindingContext).Carolers.Count == 0)
				((GroupInfoViewModel)BindingContext).Carolers = new List<PersonCellViewModel>
				{
					new PersonCellViewModel
					{
						Id = "-1",
						Icon = new IconViewModel
						{
							Icon = ((char)BelriNex.Icons.FontAwesome.User).ToString(),
							IconColor = (Color)Application.Current.Resources["ColorAscheOpaque"]
						},
						Title = _rm.GetString("NoCarolersCellTitle"),
						TitleColor = (Color)Application.Current.Resources["ColorBlackOpaque"],
						ButtonColor = (Color)Application.Current.Resources["ColorTransparent"]
					}
				};
		}

		/// <summary>
		/// Changes only the final item. For three rows, index 2 loses its separator and the first
		/// two keep whatever value they had.
		/// </summary>
		private void SetLastCellSeparatorInvisible(List<PersonCellViewModel> model)
		{
			if (model == null || model.Count == 0) return;

			for (var i = 0; i < model.Count; i++)
			{
				var viewModel = model[i];

				if (i == model.Count - 1)
					viewModel.IsSeparatorVisible = false;
			}
		}

		private void SetBindingContext()
		{
			if (_memberPeriod == null) return;

			BindingContext = _mapper.Map<MemberPeriodModel, GroupInfoViewModel>(_memberPeriod);
		}

		private void AttendantsView_OnItemTapped(object sender, EventArgs e)
		{
			// The EventArgs are cast to NavigationEventArgs to read the tapped row's Id.
			if (e == null || ((Attributes.NavigationEventArgs)e).Id == "-1") return;

			NavigateToAttendantDetailPage(((Attributes.NavigationEventArgs)e).Id);
		}

		private async void NavigateToAttendantDetailPage(string id)
		{
			// The detail page gets the matching entry from the original MemberPeriodModel, not the
			// cell view model.
			await Navigation.PushAsync(
				new AttendantDetailPage(_memberPeriod.Attendants.FirstOrDefault(x => x.Id == id)));
		}

		private void CarolersView_OnItemTapped(object sender, EventArgs e)
		{
			if (e == null || ((Attributes.NavigationEventArgs)e).Id == "-1") return;

			NavigateToCarolerDetailPage(((Attributes.NavigationEventArgs)e).Id);
		}

		private async void NavigateToCarolerDetailPage(string id)
		{
			// Works like the attendant lookup, but searches the carolers list.
			await Navigation.PushAsync(
				new CarolerDetailPage(_memberPeriod.Carolers.FirstOrDefault(x => x.Id == id)));
		}

		#endregion
	}
}
