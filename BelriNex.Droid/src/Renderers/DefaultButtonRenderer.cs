/*
 * Android renderer for Xamarin.Forms buttons that turns off the platform's automatic all-caps
 * text, so labels keep their own casing.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using XButton = Xamarin.Forms.Button;

namespace BelriNex.Droid.Renderers
{
    public class DefaultButtonRenderer : ButtonRenderer
    {
        public DefaultButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<XButton> e)
        {
            base.OnElementChanged(e);

            // Control exists only after the base call has created the native button.
            Control.SetAllCaps(false); // Disable uppercase
        }
    }
}
