using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Elements
{
    /// <summary>
    /// Message bar at the top of a page; it shows while Text holds a message.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Snackbar : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Snackbar),
            propertyChanged: (bindable, oldValue, newValue) => ((Snackbar) bindable).IsVisible = !string.IsNullOrEmpty((string) newValue));
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(Snackbar));

        /// <summary>
        /// Counts the Open calls, so only the timer of the latest message hides the bar.
        /// </summary>
        private int _openCount;

        public string Text { get => (string) GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Icon { get => (string) GetValue(IconProperty); set => SetValue(IconProperty, value); }

        public Snackbar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the message with the icon glyph (empty for none) and hides it after the given
        /// milliseconds.
        /// </summary>
        public void Open(string message, string icon, int milliseconds)
        {
            var openCount = ++_openCount;
            Icon = icon;
            Text = message;
            Device.StartTimer(TimeSpan.FromMilliseconds(milliseconds), () =>
            {
                if (openCount == _openCount)
                {
                    Text = null;
                }
                return false;
            });
        }
    }
}
