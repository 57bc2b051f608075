/*
 * Defines a reusable view element that exposes three text values, and a font family for each, as
 * bindable properties, so callers can set them in code or through data binding and styles. Each
 * property pairs a static BindableProperty field with a wrapper that reads and writes through
 * GetValue and SetValue, so bindings and code share one stored value. The constructor loads the
 * element's markup.
 */
using System.CodeDom.Compiler;
using System.IO;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BelriNex.Views.Elements {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TimeSlotChip : global::Xamarin.Forms.ContentView {
        
        /// <summary>
        /// No default value is given, so Title reads as null until something sets it.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(TimeSlotChip));
        
        /// <summary>
        /// Bindings write through SetValue directly and skip this setter, so any change logic
        /// belongs on the BindableProperty, not in this wrapper.
        /// </summary>
        public string Title {
            get {
                return ((string)(base.GetValue(TitleProperty)));
            }
            set {
                base.SetValue(TitleProperty, value);
            }
        }
        
        /// <summary>
        /// Falls back to "SansSerifMedium" while no value has been set.
        /// </summary>
        public static readonly BindableProperty TitleFontFamilyProperty = BindableProperty.Create("TitleFontFamily", typeof(string), typeof(TimeSlotChip), "SansSerifMedium");
        
        public string TitleFontFamily {
            get {
                return ((string)(base.GetValue(TitleFontFamilyProperty)));
            }
            set {
                base.SetValue(TitleFontFamilyProperty, value);
            }
        }
        
        public static readonly BindableProperty SubtitleProperty = BindableProperty.Create("Subtitle", typeof(string), typeof(TimeSlotChip));
        
        public string Subtitle {
            get {
                return ((string)(base.GetValue(SubtitleProperty)));
            }
            set {
                base.SetValue(SubtitleProperty, value);
            }
        }
        
        /// <summary>
        /// Subtitle defaults to "SansSerif", unlike the Title and SubtitleThin font families, which
        /// default to "SansSerifMedium".
        /// </summary>
        public static readonly BindableProperty SubtitleFontFamilyProperty = BindableProperty.Create("SubtitleFontFamily", typeof(string), typeof(TimeSlotChip), "SansSerif");
        
        public string SubtitleFontFamily {
            get {
                return ((string)(base.GetValue(SubtitleFontFamilyProperty)));
            }
            set {
                base.SetValue(SubtitleFontFamilyProperty, value);
            }
        }
        
        /// <summary>
        /// Like Title and Subtitle, SubtitleThin has no default and stays null until set.
        /// </summary>
        public static readonly BindableProperty SubtitleThinProperty = BindableProperty.Create("SubtitleThin", typeof(string), typeof(TimeSlotChip));
        
        public string SubtitleThin {
            get {
                return ((string)(base.GetValue(SubtitleThinProperty)));
            }
            set {
                base.SetValue(SubtitleThinProperty, value);
            }
        }
        
        public static readonly BindableProperty SubtitleThinFontFamilyProperty = BindableProperty.Create("SubtitleThinFontFamily", typeof(string), typeof(TimeSlotChip), "SansSerifMedium");
        
        public string SubtitleThinFontFamily {
            get {
                return ((string)(base.GetValue(SubtitleThinFontFamilyProperty)));
            }
            set {
                base.SetValue(SubtitleThinFontFamilyProperty, value);
            }
        }
        
        /// <summary>
        /// InitializeComponent loads the markup that builds the child views, so it must run before
        /// the element is used.
        /// </summary>
        public TimeSlotChip() {
            this.InitializeComponent();
        }
    }
}
