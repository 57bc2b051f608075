using BelriNex.Attributes;
using BelriNex.Constants;
using BelriNex.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Pages
{
    /// <summary>
    /// Shows one legal document (terms of use, privacy or imprint) from its address.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LegalPage : ContentPage
    {
        private LegalTypes _type;

        /// <summary>
        /// Setting the type sets the title and loads that document.
        /// </summary>
        public LegalTypes Type
        {
            get => _type;
            set
            {
                _type = value;
                switch (value)
                {
                    case LegalTypes.TosType:
                        Title = AppResources.TosTitle;
                        WebView.Source = ApiConstants.TosUrl;
                        break;
                    case LegalTypes.PrivacyType:
                        Title = AppResources.PrivacyTitle;
                        WebView.Source = ApiConstants.PrivacyUrl;
                        break;
                    case LegalTypes.ImprintType:
                        Title = AppResources.ImprintTitle;
                        WebView.Source = ApiConstants.ImprintUrl;
                        break;
                }
            }
        }

        public LegalPage()
        {
            InitializeComponent();
        }
    }
}
