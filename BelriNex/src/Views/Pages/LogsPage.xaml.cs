using Autofac;
using BelriNex.Services.Logging;
using BelriNex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Pages
{
    /// <summary>
    /// Shows the app log as it stood when the page was opened.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogsPage : ContentPage
    {
        public LogsPage()
        {
            InitializeComponent();
            LogsLabel.Text = DependencyInjection.Container.Resolve<IAppLogger>().GetLogs();
        }
    }
}
