// Stands in for Naxam.TopTabbedPage.Forms (the top tab bar): a TabbedPage with the bar indicator colour.
using Xamarin.Forms;

namespace Naxam.Controls.Forms
{
    public class TopTabbedPage : TabbedPage
    {
        public static readonly BindableProperty BarIndicatorColorProperty =
            BindableProperty.Create(nameof(BarIndicatorColor), typeof(Color), typeof(TopTabbedPage), Color.Default);

        public Color BarIndicatorColor
        {
            get => (Color)GetValue(BarIndicatorColorProperty);
            set => SetValue(BarIndicatorColorProperty, value);
        }
    }
}
