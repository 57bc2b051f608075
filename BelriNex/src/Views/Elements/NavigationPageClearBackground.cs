/*
 * Wraps a page in a navigation page with a transparent background, a white bar and black bar text.
 */
using Xamarin.Forms;

namespace BelriNex.Views.Elements
{
    public class NavigationPageClearBackground : NavigationPage
    {
        public NavigationPageClearBackground(Page root) : base(root)
        {
            BackgroundColor = Color.Transparent;
            BarBackgroundColor = Color.White;
            BarTextColor = Color.Black;
        }
    }
}
