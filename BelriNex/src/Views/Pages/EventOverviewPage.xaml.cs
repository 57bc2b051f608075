/*
 * Shows a group's events as a tappable list. The constructor maps the given group into an
 * EventOverviewViewModel, sets it as the binding context, and then adjusts the mapped event cells.
 * A null or empty event list is replaced by a single placeholder cell with id "-1". Tapping a cell
 * looks its event up by id in the group and pushes a detail page.
 */
using System;
using System.Linq;
using System.Resources;
using Autofac;
using AutoMapper;
using BelriNex.Attributes;
using BelriNex.Models;
using BelriNex.Resx;
using BelriNex.Utils;
using BelriNex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NavigationEventArgs = BelriNex.Attributes.NavigationEventArgs;

namespace BelriNex.Views.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EventOverviewPage : ContentPage
	{
		/// <summary>
		/// Static, so every instance shares it, and each new page re-resolves it from the
		/// container.
		/// </summary>
		private static IMapper _mapper;
		private readonly GroupModel _group;
		private readonly ResourceManager _rm = new ResourceManager(typeof(AppResources));

		public EventOverviewPage(GroupModel group)
		{
			_mapper = DependencyInjection.Container.Resolve<IMapper>();
			_group = group;
			
			InitializeComponent();
			DrawView();
		}

		private void DrawView()
		{
			SetBindingContext();
			// SetBindingContext skips mapping when the group is null, so no cells are adjusted.
			if (BindingContext == null) return;

			SetEmptyEventItem();

			// With three events, index 0 gets the light background and no separator, index 2 loses
			// its separator, and index 1 keeps its separator. A single cell only takes the first
			// branch.
			for (var i = 0; i < ((EventOverviewViewModel) BindingContext).Events.Count; i++)
			{
				var evt = ((EventOverviewViewModel) BindingContext).Events[i];

				if (i == 0)
				{
					evt.BackgroundColor = (Color) Application.Current.Resources["ColorLightWhite"];
					evt.IsSeparatorVisible = false;
				}
				else if (i == ((EventOverviewViewModel) BindingContext).Events.Count - 1)
				{
					evt.IsSeparatorVisible = false;
				}
			}
		}

		private void SetEmptyEventItem()
		{
			if (((EventOverviewViewModel)BindingContext).Events == null || ((EventOverviewViewModel) BindingContext).Events.Count == 0)
			{
				((EventOverviewViewModel) BindingContext).Events = 
					new System.Collections.Generic.List<EventCellViewModel>{
						new EventCellViewModel
						{
							Id = "-1", Title = _rm.GetString("NoEventsCellTitle"),
							TitleColor = (Color)Application.Current.Resources["ColorBlackOpaque"],
							ButtonColor = (Color) Application.Current.Resources["ColorTransparent"]
						}
					};
			}
		}

		private void SetBindingContext()
		{
			if (_group == null) return;
			BindingContext = _mapper.Map<GroupModel, EventOverviewViewModel>(_group);
		}
		
		private void EventsList_OnItemTapped(object sender, EventArgs e)
		{
			// The args are cast to NavigationEventArgs; the placeholder's "-1" id opens nothing.
			if(e == null || ((NavigationEventArgs)e).Id == "-1") return;
			NavigateToEventDetailPage(((NavigationEventArgs) e).Id);
		}

		private async void NavigateToEventDetailPage(string id)
		{
			// The event is found in the original group model, not in the view model.
			await Navigation.PushAsync(new EventDetailPage(_group.Events.FirstOrDefault(x => x.Id == id)));
		}
	}
}
