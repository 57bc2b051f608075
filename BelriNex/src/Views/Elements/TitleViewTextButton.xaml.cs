/*
 * Holds the title bar content: a title and one text button, whose text and visibility are bindable
 * properties. Button_OnClicked passes the button's click on as ButtonClicked, with this view as
 * the sender.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Elements
{
    /// <summary>
    /// Title view with a title and one text button on the right.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TitleViewTextButton : StackLayout
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TitleViewTextButton));
        public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(TitleViewTextButton));
        /// <summary>
        /// ButtonIsVisible defaults to true, so the button shows unless a page sets it to false.
        /// </summary>
        public static readonly BindableProperty ButtonIsVisibleProperty = BindableProperty.Create(nameof(ButtonIsVisible), typeof(bool), typeof(TitleViewTextButton), true);

        public string Title { get => (string) GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string ButtonText { get => (string) GetValue(ButtonTextProperty); set => SetValue(ButtonTextProperty, value); }
        public bool ButtonIsVisible { get => (bool) GetValue(ButtonIsVisibleProperty); set => SetValue(ButtonIsVisibleProperty, value); }

        public event EventHandler ButtonClicked;

        public TitleViewTextButton()
        {
            InitializeComponent();
        }

        private void Button_OnClicked(object sender, EventArgs e)
        {
            // With no subscribers, a click does nothing.
            ButtonClicked?.Invoke(this, e);
        }
    }
}
