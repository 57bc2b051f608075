/*
 * Home title bar with a two-way bindable Title that counts taps and, on the fifth tap within a
 * two-second window, asks the container-resolved event service to notify observers to navigate to
 * the logs page.
 */
using BelriNex.Services.Notifications;
using BelriNex.Utils;
using System;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Elements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TitleViewHome : StackLayout
    {
        private static IEventService _eventService;
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title),
            typeof(string), typeof(TitleViewHome), default(string), defaultBindingMode: BindingMode.TwoWay);
        private int _tapCount;
        private bool _isTimerSet;

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public TitleViewHome()
        {
            _eventService = DependencyInjection.Container.Resolve<IEventService>();
            InitializeComponent();
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            _tapCount++;

            // Reaching five clears the count at once, so five more taps before the timer fires
            // trigger it again.
            if (_tapCount >= 5)
            {
                _tapCount = 0;
                _eventService.NotifyObserversNavigateToLogsPage();
            }

            if (_isTimerSet) 
                return;
            
            _isTimerSet = true;
            
            // Returning false makes this fire once; the first tap of a window starts it, and two
            // seconds later the count resets whatever it reached.
            Device.StartTimer(TimeSpan.FromSeconds(2), () =>
            {
                _isTimerSet = false;
                _tapCount = 0;
                return false;
            });
        }
    }
}
