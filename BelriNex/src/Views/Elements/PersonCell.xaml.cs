using BelriNex.ViewModels.Elements;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Elements
{
    /// <summary>
    /// List cell for a PersonCellViewModel; like IconCell without chips. Taps raise ItemTapped
    /// with the person's Id.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonCell : BaseCell
    {
        public PersonCell()
        {
            InitializeComponent();
            // The Icon keeps its own binding context, so it gets the cell's icon model on every
            // context change.
            Icon.BindingContext = ((PersonCellViewModel) BindingContext).Icon;
            BindingContextChanged += (sender, args) => Icon.BindingContext = (BindingContext as PersonCellViewModel)?.Icon;
        }
    }
}
