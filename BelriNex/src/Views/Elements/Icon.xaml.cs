/*
 * Code-behind for a Frame whose layout is built from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BelriNex.ViewModels;

namespace BelriNex.Views.Elements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Icon : Frame
    {
        public Icon()
        {
            // Builds the XAML-defined content; it must run before that content is used.
            InitializeComponent();
        }
    }
}
