/*
 * Code-behind for a cell whose visual layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Elements
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EventCell : BaseCell
	{
		public EventCell()
		{
			InitializeComponent();
		}
	}
}
