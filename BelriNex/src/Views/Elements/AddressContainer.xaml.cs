/*
 * A StackLayout whose content is defined by its XAML markup, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Elements
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddressContainer : StackLayout
	{
		public AddressContainer()
		{
			// Builds the XAML-declared children; without this call the layout stays empty.
			InitializeComponent();
		}
	}
}
