/*
 * Displays one group's street collection periods as a vertical list of cards under a header card,
 * rebuilding the whole list whenever the group changes or the page appears. DrawView maps the
 * stored GroupModel to a StreetsViewModel, inserts a placeholder entry when there is nothing to
 * show, then colours and separates each period card by comparing its time slot with the current
 * time. The page listens to the event service only while it is visible, and uses IsRefreshing to
 * block navigation until a ReloadDataFinishedEvent arrives. Taps resolve the chosen street from
 * the original GroupModel, not from the mapped view model.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using Autofac;
using AutoMapper;
using BelriNex.Attributes;
using BelriNex.Models;
using BelriNex.Services;
using BelriNex.Services.Events;
using BelriNex.Services.Notifications;
using BelriNex.Utils;
using BelriNex.ViewModels;
using BelriNex.ViewModels.Elements;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;

namespace BelriNex.Views.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StreetsPage : IEventObserver
	{
		/// <summary>
		/// Static, so every instance shares these and each constructor call re-resolves them.
		/// </summary>
		private static IMapper _mapper;
		private static IEventService _eventService;
		private GroupModel _group;
		private readonly ResourceManager _rm = new ResourceManager(typeof(Resx.AppResources));

		public StreetsPage(GroupModel group)
		{
			_mapper = DependencyInjection.Container.Resolve<IMapper>();
			_eventService = DependencyInjection.Container.Resolve<IEventService>();
			_group = group;
			InitializeComponent();
			DrawView();
		}

		public GroupModel GetGroup()
		{
			return _group;
		}

		public void SetGroup(GroupModel groupModel)
		{
			_group = groupModel;
			DrawView();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Registration is paired with UnRegister in OnDisappearing, so events reach the page
			// only while it is visible.
			_eventService.Register(this);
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
			// Dispatches on the exact runtime type, so subclasses of these events fall through and
			// are ignored.
			switch (e.GetType())
			{
			case { } eventType when eventType == typeof(DisplaySnackbarEvent):
				Snackbar.Open(((DisplaySnackbarEvent) e).DisplayMessage, string.Empty,
					4000);
				break;

			case { } eventType when eventType == typeof(ReloadDataFinishedEvent):
				// Re-enables the header and card tap handlers, which do nothing while IsRefreshing
				// is set.
				IsRefreshing = false;
				break;
			}
		}

		private void DrawView()
		{
			SetBindingContext();
			// SetBindingContext leaves the context unchanged when _group is null, so this only
			// bails out if no group was ever mapped.
			if (BindingContext == null)
			{
				return;
			}

			SetEmptyStreetPeriodItem();
			var currentWaitingTimeSlotFound = false;
			var now = System.DateTime.Now;
			StackLayout.Children.Clear();
			AddHeaderCard();
			// Example with periods A ended, B running, C and D upcoming: A is gold with a
			// separator, B is gold and sets the flag, C gets only a separator, and D, being last,
			// keeps its mapped separator setting.
			for (var i = 0; i < ((StreetsViewModel) BindingContext).StreetPeriods.Count; i++)
			{
				var item = ((StreetsViewModel) BindingContext).StreetPeriods[i];
				// A null TimeSlot makes every comparison false, so such a period falls to the last
				// branch.
				if (item.TimeSlot?.End < now)
				{
					SetColors(item);
					if (i < ((StreetsViewModel) BindingContext).StreetPeriods.Count - 1)
					{
						SetCardSeparatorVisible(item);
					}
				}
				else if (item.TimeSlot?.Start < now && item.TimeSlot?.End > now ||
				         item.TimeSlot?.Start > now && currentWaitingTimeSlotFound == false)
				{
					SetColors(item);
					currentWaitingTimeSlotFound = true;
				}
				else if (i < ((StreetsViewModel) BindingContext).StreetPeriods.Count - 1)
				{
					SetCardSeparatorVisible(item);
				}

				// Runs for every period, hiding the separator under each card's final street row.
				SetLastCellSeparatorInvisible(item);

				var card = new Elements.StreetPeriodCard{BindingContext = item};
				card.ItemTapped += StreetPeriodCard_OnItemTapped;
				StackLayout.Children.Add(card);
			}
		}

		private void AddHeaderCard()
		{
			var groupOverviewHeaderCard = new Elements.GroupOverviewHeaderCard
			{
				Title = ((StreetsViewModel) BindingContext).Name
			};
			groupOverviewHeaderCard.InfoButtonClicked += HeaderCard_OnInfoButtonClicked;
			StackLayout.Children.Add(groupOverviewHeaderCard);
		}

		private static void SetColors(StreetPeriodCardViewModel model)
		{
			model.BackgroundColor = (Color) Application.Current.Resources["ColorGold"];
			model.SeparatorColor = (Color) Application.Current.Resources["ColorGoldGeld"];
			foreach (var s in model.Streets)
			{
				s.SeparatorColor = (Color) Application.Current.Resources["ColorGoldGeld"];
			}
		}

		private static void SetLastCellSeparatorInvisible(StreetPeriodCardViewModel model)
		{
			// Only the final index is touched; an empty Streets list changes nothing.
			for (var i = 0; i < model.Streets.Count; i++)
			{
				if (i == model.Streets.Count - 1)
				{
					model.Streets[i].IsSeparatorVisible = false;
				}

			}
		}

		private static void SetCardSeparatorVisible(StreetPeriodCardViewModel model)
		{
			model.IsSeparatorVisible = true;
		}

		private void SetEmptyStreetPeriodItem()
		{
			// The placeholder cell uses Id "-1", which StreetPeriodCard_OnItemTapped treats as not
			// navigable.
			var streetIconCellList = new List<IconCellViewModel>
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
				}
			};

			// A missing or empty period list becomes one unscheduled placeholder period; otherwise
			// only an empty first period receives the placeholder cell, and later empty periods
			// are left as they are.
			if (((StreetsViewModel) BindingContext).StreetPeriods == null ||
			    ((StreetsViewModel) BindingContext).StreetPeriods.Count == 0)
			{
				((StreetsViewModel) BindingContext).StreetPeriods =
					new List<StreetPeriodCardViewModel>
					{
						new StreetPeriodCardViewModel
							{
								Id = "-1",
								NotScheduled = true,
								Streets = streetIconCellList,
								BackgroundColor = (Color) Application.Current.Resources["ColorLightWhite"],
							}
					};
			}
			else if (((StreetsViewModel) BindingContext).StreetPeriods[0].Streets == null ||
			         ((StreetsViewModel) BindingContext).StreetPeriods[0].Streets.Count == 0)
			{
				((StreetsViewModel) BindingContext).StreetPeriods[0].Streets =
					streetIconCellList;
			}
		}

		private void SetBindingContext()
		{
			if (_group == null)
			{
				return;
			}

			BindingContext = _mapper.Map<GroupModel, StreetsViewModel>(_group);
		}

		private async void HeaderCard_OnInfoButtonClicked(object sender, System.EventArgs e)
		{
			if (!IsRefreshing)
			{
				await Navigation.PushAsync(new GroupInfoTimeSlotPage(_group));
			}
		}
		
		private void StreetPeriodCard_OnItemTapped(object sender, System.EventArgs e)
		{
			// Ignores the placeholder row and any tap while a refresh is still running.
			if (e == null || ((ParentNavigationEventArgs) e).Id == "-1" || IsRefreshing)
			{
				return;
			}

			NavigateToStreetDetailPage(((ParentNavigationEventArgs) e).ParentId, ((ParentNavigationEventArgs) e).Id);
		}

		private async void NavigateToStreetDetailPage(string parentId, string id)
		{
			// Looks the street up in _group by parent and street id, so ids produced by the
			// mapping must match the model's ids.
			await Navigation.PushAsync(new StreetDetailPage(
				_group.StreetPeriods.FirstOrDefault(x => x.Id == parentId).Streets.FirstOrDefault(y => y.Id == id),
				_group.Id));
		}
	}
}
