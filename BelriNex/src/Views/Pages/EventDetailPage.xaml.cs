/*
 * Shows one event's details: the constructor stores the given EventModel, builds the XAML layout,
 * then maps the model to an EventDetailViewModel with AutoMapper and binds it.
 */
using Autofac;
using AutoMapper;
using BelriNex.Models;
using BelriNex.Resx;
using BelriNex.Utils;
using BelriNex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventDetailPage : ContentPage
    {
        #region Statics

        /// <summary>
        /// Shared by all instances; every constructor call resolves the mapper again and overwrites
        /// it.
        /// </summary>
        private static IMapper _mapper;

        #endregion

        private readonly EventModel _event;

        public EventDetailPage(EventModel model)
        {
            // Must be set before SetBindingContext, which maps through it.
            _mapper = DependencyInjection.Container.Resolve<IMapper>();
            _event = model;
            InitializeComponent();
            SetBindingContext();
        }

        private void SetBindingContext()
        {
            // With a null model, no BindingContext is set here.
            if (_event == null)
            {
                return;
            }
            BindingContext = _mapper.Map<EventModel, EventDetailViewModel>(_event);
        }

        private void EventCard_OnShowMapButtonClicked(object sender, System.EventArgs e)
        {
        }
    }
}
