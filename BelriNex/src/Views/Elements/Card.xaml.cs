/*
 * Gives the card's XAML its bindable properties and two slots for views supplied by the caller.
 * Each bindable property is registered with a default and exposed through a wrapper that only
 * reads and writes the property store, and the XAML binds to these to lay out the title line and
 * the separator. Container and ButtonContainer keep no value of their own but read and write the
 * Content of the ContainerView and ButtonContainerView elements named in the XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Elements
{
    /// <summary>
    /// Card with a title line (title, subtitle and thin subtitle, optionally shown as a chip), a
    /// content slot, a button slot and a separator at the bottom. Font families are font keys that
    /// the XAML passes through FontConverter.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Card : ContentView
    {
        /// <summary>
        /// The three text properties default to null, so an unset title, subtitle or thin subtitle
        /// has no text to show.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Card));
        public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(Card));
        public static readonly BindableProperty SubtitleThinProperty = BindableProperty.Create(nameof(SubtitleThin), typeof(string), typeof(Card));
        /// <summary>
        /// Defaults to false, so the title is shown as plain text unless a page turns the chip on.
        /// </summary>
        public static readonly BindableProperty TitleIsChipProperty = BindableProperty.Create(nameof(TitleIsChip), typeof(bool), typeof(Card), false);
        /// <summary>
        /// Start packs the title line's items toward the leading edge; SpaceBetween or End change
        /// how they spread across the line.
        /// </summary>
        public static readonly BindableProperty TitleJustificationProperty = BindableProperty.Create(nameof(TitleJustification), typeof(FlexJustify), typeof(Card), FlexJustify.Start);
        /// <summary>
        /// The defaults are font keys, not family names; a key absent from the application
        /// resources reaches the label unchanged.
        /// </summary>
        public static readonly BindableProperty TitleFontFamilyProperty = BindableProperty.Create(nameof(TitleFontFamily), typeof(string), typeof(Card), "SansSerifMedium");
        public static readonly BindableProperty SubtitleFontFamilyProperty = BindableProperty.Create(nameof(SubtitleFontFamily), typeof(string), typeof(Card), "SansSerif");
        public static readonly BindableProperty SubtitleThinFontFamilyProperty = BindableProperty.Create(nameof(SubtitleThinFontFamily), typeof(string), typeof(Card), "SansSerifMedium");
        /// <summary>
        /// All three text colors default to black, independent of any theme.
        /// </summary>
        public static readonly BindableProperty TitleFontColorProperty = BindableProperty.Create(nameof(TitleFontColor), typeof(Color), typeof(Card), Color.Black);
        public static readonly BindableProperty SubtitleFontColorProperty = BindableProperty.Create(nameof(SubtitleFontColor), typeof(Color), typeof(Card), Color.Black);
        public static readonly BindableProperty SubtitleThinFontColorProperty = BindableProperty.Create(nameof(SubtitleThinFontColor), typeof(Color), typeof(Card), Color.Black);
        /// <summary>
        /// Color.Default leaves the separator's color to the platform rather than fixing one.
        /// </summary>
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(Card), Color.Default);
        /// <summary>
        /// Defaults to false, so a card shows no separator unless a page asks for one.
        /// </summary>
        public static readonly BindableProperty IsSeparatorVisibleProperty = BindableProperty.Create(nameof(IsSeparatorVisible), typeof(bool), typeof(Card), false);

        /// <summary>
        /// Bindings call SetValue on the bindable property directly and skip these wrappers, so
        /// logic added to a setter here would not run for bound values.
        /// </summary>
        public string Title { get => (string) GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string Subtitle { get => (string) GetValue(SubtitleProperty); set => SetValue(SubtitleProperty, value); }
        public string SubtitleThin { get => (string) GetValue(SubtitleThinProperty); set => SetValue(SubtitleThinProperty, value); }
        /// <summary>
        /// The unboxing cast is safe because the property is registered with a bool default and so
        /// never holds null.
        /// </summary>
        public bool TitleIsChip { get => (bool) GetValue(TitleIsChipProperty); set => SetValue(TitleIsChipProperty, value); }
        public FlexJustify TitleJustification { get => (FlexJustify) GetValue(TitleJustificationProperty); set => SetValue(TitleJustificationProperty, value); }
        public string TitleFontFamily { get => (string) GetValue(TitleFontFamilyProperty); set => SetValue(TitleFontFamilyProperty, value); }
        public string SubtitleFontFamily { get => (string) GetValue(SubtitleFontFamilyProperty); set => SetValue(SubtitleFontFamilyProperty, value); }
        public string SubtitleThinFontFamily { get => (string) GetValue(SubtitleThinFontFamilyProperty); set => SetValue(SubtitleThinFontFamilyProperty, value); }
        public Color TitleFontColor { get => (Color) GetValue(TitleFontColorProperty); set => SetValue(TitleFontColorProperty, value); }
        public Color SubtitleFontColor { get => (Color) GetValue(SubtitleFontColorProperty); set => SetValue(SubtitleFontColorProperty, value); }
        public Color SubtitleThinFontColor { get => (Color) GetValue(SubtitleThinFontColorProperty); set => SetValue(SubtitleThinFontColorProperty, value); }
        public Color SeparatorColor { get => (Color) GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
        public bool IsSeparatorVisible { get => (bool) GetValue(IsSeparatorVisibleProperty); set => SetValue(IsSeparatorVisibleProperty, value); }

        /// <summary>
        /// Content below the title line; it inherits the card's binding context.
        /// </summary>
        public View Container { get => ContainerView.Content; set => ContainerView.Content = value; }

        /// <summary>
        /// Buttons below the content, aligned to the end.
        /// </summary>
        public View ButtonContainer { get => ButtonContainerView.Content; set => ButtonContainerView.Content = value; }

        /// <summary>
        /// Container and ButtonContainer dereference ContainerView and ButtonContainerView, which
        /// are null until InitializeComponent builds the XAML tree, so setting either slot before
        /// this call would throw.
        /// </summary>
        public Card()
        {
            InitializeComponent();
        }
    }
}
