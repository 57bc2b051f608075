/*
 * Sets up the application object by building an Autofac dependency container, storing it in the
 * static DependencyInjection.Container, and only then showing the main page inside a
 * NavigationPage. BuildContainer registers the shared services once, then picks mock or real
 * implementations of the domain, authentication, location-tracking and error-reporting services
 * according to the testing flag. Later resolutions that go through the static container depend on
 * that assignment having already happened.
 */
using System.Net.Http;
using IdentityModel.OidcClient.Browser;
using BelriNex.Services;
using BelriNex.Services.Authentication;
using BelriNex.Services.Connectivity;
using BelriNex.Services.Domain;
using BelriNex.Services.Storage;
using AutoMapper;
using Autofac;
using Microsoft.Extensions.Logging;
using IdentityModel.OidcClient;
using SharpRaven;
using BelriNex.Services.Logging;
using BelriNex.Services.Dialogs;
using BelriNex.Services.Location;
using BelriNex.Services.Networking;
using BelriNex.Services.Permissions;
using BelriNex.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelriNex.Services.Notifications;
using BelriNex.Services.Communication;
using Acr.UserDialogs;

namespace BelriNex
{
    public partial class App : global::Xamarin.Forms.Application
        
    {
        public App()
        {
            this.InitializeComponent();
            // The container is assigned before the main page is constructed, so code run during
            // that construction can already resolve services from it.
            DependencyInjection.Container = BuildContainer();
            MainPage = new NavigationPage(new Views.Pages.MainPage());
        }

        /// <summary>
        /// Same sequence as the parameterless constructor, except the flag passed here chooses mock
        /// service implementations and mock user dialogs.
        /// </summary>
        public App(bool isTesting)
        {
            this.InitializeComponent();
            DependencyInjection.Container = BuildContainer(isTesting);
            MainPage = new NavigationPage(new Views.Pages.MainPage());
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        /// <summary>
        /// Autofac's default lifetime applies to every registration here, so each resolve creates a
        /// new instance unless a factory returns a shared object.
        /// </summary>
        private IContainer BuildContainer(bool isTesting = false)
        {
            var builder = new ContainerBuilder();

            // Each resolve builds a fresh MapperConfiguration from MappingProfile, because no
            // single-instance lifetime is set.
            builder.Register(c =>
            {
                return new Mapper(new MapperConfiguration(cfg =>
                {
                    cfg.AddProfile(new MappingProfile());
                }));
            }).As<IMapper>();

            builder.RegisterType<Services.Storage.SecureStorage>().As<ISecureStorage>();
            builder.RegisterType<SecureStorageProvider>().As<ISecureStorageProvider>();

            // A logger is registered only for the authentication service's closed generic type, so
            // ILogger requests for other types are not covered by this registration.
            builder.RegisterType<SystemDebugLogger<Services.Authentication.AuthenticationService>>()
                    .As<ILogger<Services.Authentication.AuthenticationService>>();

            builder.RegisterType<Services.Connectivity.Connectivity>().As<IConnectivity>();
            builder.RegisterType<PermissionService>().As<IPermissionService>();
            builder.RegisterType<Services.Location.Geolocation>().As<IGeolocation>();
            builder.RegisterType<ErrorHandler>().As<IErrorHandler>();
            builder.RegisterType<EventService>().As<IEventService>();

            builder.RegisterType<Services.Authentication.Browser>().As<IBrowser>();
            // This factory reads IBrowser from the static DependencyInjection.Container rather
            // than from the context c. It works only when OidcClient is resolved after the
            // constructor has stored the built container. Since no As call follows, the client is
            // registered under its own OidcClient type.
            builder.Register(c =>
            {
                var options = new OidcClientOptions
                {
                    Authority = Constants.ApiConstants.AuthorityUrl,
                    ClientId = "YOUR_CLIENT_ID",
                    RedirectUri = "de.dallalix.belrinex:/oauthredirect",
                    Scope = "openid profile appapi institution offline_access",
                    Browser =  DependencyInjection
                                .Container
                                .Resolve<IBrowser>(),
                    PostLogoutRedirectUri = "de.dallalix.belrinex:/oauthredirect",
                    ResponseMode = OidcClientOptions.AuthorizeResponseMode.Redirect,
                };
                return new OidcClient(options);
            });

            builder.RegisterType<DefaultAppModelProvider>().As<IAppModelProvider>();
            builder.RegisterType<HttpService>().As<IHttpService>();
            builder.RegisterType<HttpClientFactory>().As<IHttpClientFactory>();
            builder.RegisterType<PushNotificationService>().As<IPushNotificationService>();
            builder.RegisterType<AppLogger>().As<IAppLogger>();
            builder.RegisterType<CommunicationService>().As<ICommunicationService>();

            // Adding Service Depending on Testing or not && setting UserDialog
            if (isTesting)
            {
                builder.RegisterType<MockAppService>().As<IAppService>();
                builder.RegisterType<MockStreetService>().As<IStreetService>();
                builder.RegisterType<MockVisitService>().As<IVisitService>();
                builder.RegisterType<Services.Authentication.MockAuthenticationService>().As<IAuthenticationService>();
                builder.RegisterType<Services.Location.MockLocationTrackingService>().As<ILocationTrackingService>();
                builder.RegisterType<MockRavenClient>().As<IRavenClient>();
                // This assignment happens while the container is being built, before any
                // IUserDialogs resolve can read the instance.
                UserDialogs.Instance = new MockUserDialogs();
            }
            else
            {
                builder.RegisterType<AppService>().As<IAppService>();
                builder.RegisterType<StreetService>().As<IStreetService>();
                builder.RegisterType<VisitService>().As<IVisitService>();
                builder.RegisterType<Services.Authentication.AuthenticationService>().As<IAuthenticationService>();
                builder.RegisterType<Services.Location.LocationTrackingService>().As<ILocationTrackingService>();
                // The release and device tags are read from Xamarin.Essentials each time a client
                // is created, so each resolve reports the current app version and device.
                builder.Register<IRavenClient>(c =>
                {
                    return new RavenClient("https://YOUR_SENTRY_KEY@sentry.example/20")
                    {
                        Release = AppInfo.VersionString,
                        Tags =
                        {
                        { "device.manufacturer", DeviceInfo.Manufacturer },
                        { "device.model", DeviceInfo.Model },
                        { "os.name", DeviceInfo.Platform.ToString() },
                        { "os", DeviceInfo.VersionString },
                        },
                    };
                });
            }
            // The lambda reads UserDialogs.Instance at resolve time, so it returns whichever
            // instance is current then: the mock set above in testing, or the library default
            // otherwise.
            builder.Register<IUserDialogs>(d => UserDialogs.Instance);
            return builder.Build();
        }
    }
}
