/*
 * A Xamarin.Forms base page with a bindable refresh flag and a reload command; running the command
 * asks the event service to tell observers to reload their data.
 */
using Autofac;
using BelriNex.Services.Notifications;
using BelriNex.Utils;
using System.Windows.Input;
using Xamarin.Forms;

namespace BelriNex.Views.Pages
{
    public class ContentPageRefreshData : ContentPage
    {
        /// <summary>
        /// Static, so each new page overwrites the service that every instance uses.
        /// </summary>
        private static IEventService _eventService;

        public static readonly BindableProperty IsRefreshingProperty =
            BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ContentPageRefreshData), false,
                BindingMode.OneWay);

        public ICommand ReloadDataCommand
        {
            // Each read returns a new Command, and the command parameter is ignored.
            get { return new Command(x => { LoadData(); }); }
        }

        public bool IsRefreshing
        {
            get { return (bool)GetValue(IsRefreshingProperty); }
            set { SetValue(IsRefreshingProperty, value); }
        }

        public ContentPageRefreshData()
        {
            // The container must already be configured when any page is constructed.
            _eventService = DependencyInjection.Container.Resolve<IEventService>();
        }

        private void LoadData()
        {
            _eventService.NotifyObserversReloadData();
        }
    }
}
