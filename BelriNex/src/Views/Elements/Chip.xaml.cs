/*
 * Supplies the bindable Text, TextColor and ChipColor that the chip's XAML template binds to, and
 * builds that template in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Elements
{
    /// <summary>
    /// Small rounded label; black text on white unless set otherwise.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chip : ContentView
    {
        /// <summary>
        /// Text defaults to null; the two colors default to black and white respectively.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Chip));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Chip), Color.Black);
        public static readonly BindableProperty ChipColorProperty = BindableProperty.Create(nameof(ChipColor), typeof(Color), typeof(Chip), Color.White);

        /// <summary>
        /// Bindings set the properties through SetValue directly, so these wrappers serve only code
        /// and plain XAML attribute setters.
        /// </summary>
        public string Text { get => (string) GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color) GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color ChipColor { get => (Color) GetValue(ChipColorProperty); set => SetValue(ChipColorProperty, value); }

        public Chip()
        {
            InitializeComponent();
        }
    }
}
