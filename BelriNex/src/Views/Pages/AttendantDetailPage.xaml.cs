/*
 * Shows an attendant's details and, while the page is on screen, listens to the event service so
 * that snackbar events appear as a four-second snackbar. The message and call buttons pass the
 * bound phone number to the base page's helpers.
 */
namespace BelriNex.Views.Pages
{
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class AttendantDetailPage : global::BelriNex.Views.Pages.PersonDetailPage<global::BelriNex.Models.AttendantModel, global::BelriNex.ViewModels.AttendantViewModel>, global::BelriNex.Services.IEventObserver
	{
		public AttendantDetailPage(global::BelriNex.Models.AttendantModel person) : base(person)
		{
			// Must run before SetBindingContext, because PersonContainer exists only after the
			// XAML is loaded.
			InitializeComponent();
			SetBindingContext();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Paired with UnRegister in OnDisappearing, so events reach the page only while it is
			// visible.
			_eventService.Register(this);
		}

		protected override void OnDisappearing()
		{
			_eventService.UnRegister(this);
			base.OnDisappearing();
		}

		public void EventTriggered(global::BelriNex.Services.Events.IEvent e)
		{
			// This is an exact type match, so subclasses of DisplaySnackbarEvent are ignored.
			if (e.GetType() == typeof(global::BelriNex.Services.Events.DisplaySnackbarEvent))
			{
				Snackbar.Open(((global::BelriNex.Services.Events.DisplaySnackbarEvent)e).DisplayMessage, string.Empty, 4000);
			}
		}

		private void SetBindingContext()
		{
			SetBaseBindingContext();
			// Gives the container the same view model that the base page set.
			PersonContainer.BindingContext = BindingContext;
		}

		private void MessageButton_OnClicked(object sender, System.EventArgs e)
		{
			SendMessage(BindingContext.PhoneNumber);
		}

		private void CallButton_OnClicked(object sender, System.EventArgs e)
		{
			Call(BindingContext.PhoneNumber);
		}
	}
}
