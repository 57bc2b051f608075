/*
 * Frame-based header card that exposes a bindable Title and relays taps on its XAML-defined
 * InfoButton as an InfoButtonClicked event, with the card as sender.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Elements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupOverviewHeaderCard : Frame
    {

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title),
                typeof(string), typeof(Card), null, BindingMode.OneWay);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public event EventHandler InfoButtonClicked;

        public GroupOverviewHeaderCard()
        {
            InitializeComponent();

            HasShadow = false;

            // Places the button's image to the left of its text, with 10 units of spacing.
            InfoButton.ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 10);
        }

        private void InfoButton_OnClicked(object sender, EventArgs e)
        {
            // Handlers receive null event args, so they can rely only on the sender.
            InfoButtonClicked?.Invoke(this, null);
        }

    }
}
