/*
 * A generic Xamarin.Forms page for one person. The constructor resolves a mapper, a communication
 * service and an event service from the Autofac container and stores the model.
 * SetBaseBindingContext then maps that model into the view model that the page binds to. Derived
 * pages must call it themselves. The Call and SendMessage helpers pass a number on to the
 * communication service.
 */
namespace BelriNex.Views.Pages
{
    using AutoMapper;
    using Autofac;
    using BelriNex.Models;
    using System;
    using BelriNex.Services.Communication;
    using BelriNex.Services.Notifications;
    using Xamarin.Forms;
    using BelriNex.Utils;
    using BelriNex.ViewModels;

    public class PersonDetailPage<TModel, TViewModel> : ContentPage
        where TModel : PersonModel
        where TViewModel : PersonViewModel
    {
        /// <summary>
        /// These static fields are kept per set of type arguments, and each constructor call
        /// assigns them again.
        /// </summary>
        private static IMapper _mapper;
        private static ICommunicationService _communication;
        protected static IEventService _eventService;

        private readonly TModel _person;

        /// <summary>
        /// The page's binding context, typed as its view model.
        /// </summary>
        public new TViewModel BindingContext
        {
            // The cast lets null through, but throws if the base context holds an object of
            // another type.
            get => (TViewModel) base.BindingContext;
            set => base.BindingContext = value;
        }

        public PersonDetailPage(TModel person)
        {
            _mapper = DependencyInjection.Container.Resolve<IMapper>();
            _communication = DependencyInjection.Container.Resolve<ICommunicationService>();
            _eventService = DependencyInjection.Container.Resolve<IEventService>();
            _person = person;
        }

        protected void SetBaseBindingContext()
        {
            // When the model is null, the current binding context is left unchanged.
            if (_person == null) return;
            BindingContext = _mapper.Map<TModel, TViewModel>(_person);
        }

        /// <summary>
        /// The method is async void, so callers cannot await it or catch exceptions from the
        /// service.
        /// </summary>
        protected async void SendMessage(string number)
        {
            await _communication.Message(number);
        }

        protected async void Call(string number)
        {
            await _communication.Call(number);
        }
    }
}
