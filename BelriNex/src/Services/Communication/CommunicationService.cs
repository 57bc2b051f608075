/*
 * Opens the platform phone dialer or SMS composer for a given number through Xamarin.Essentials
 * and turns failures into localized messages for the error handler. Blank numbers are ignored
 * without any message. An unsupported feature only displays a message, while any other exception
 * is passed on together with a message naming the number.
 */
using System;
using System.Resources;
using System.Threading.Tasks;
using BelriNex.Resx;
using BelriNex.Services.Networking;
using Xamarin.Essentials;

namespace BelriNex.Services.Communication
{
    public class CommunicationService : ICommunicationService
    {
        #region Fields

        /// <summary>
        /// Static, so constructing another instance replaces the handler for all instances.
        /// </summary>
        private static IErrorHandler _errorHandler;
        /// <summary>
        /// Each instance reads its localized strings through its own resource manager.
        /// </summary>
        private readonly ResourceManager _rm = new ResourceManager(typeof(AppResources));

        #endregion Fields

        #region Constructors

        public CommunicationService(IErrorHandler errorHandler)
        {
            _errorHandler = errorHandler;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Call number
        /// </summary>
        /// <param name="number">Phone number to use.</param>
        /// <remarks>
        /// An alert will be shown when there was an exception.
        /// </remarks>
        /// <returns>Task</returns>
        /// // https://docs.microsoft.com/en-us/xamarin/essentials/phone-dialer
        public async Task Call(string number)
        {
            // Null, empty or whitespace-only numbers return without opening a dialog or showing a
            // message.
            if (string.IsNullOrWhiteSpace(number)) return;

            try
            {
                PhoneDialer.Open(number);
            }
            catch (FeatureNotSupportedException)
            {
                // Only displayed, not awaited; unlike the general path, the exception itself is
                // not passed to the handler.
                _errorHandler.DisplayException(_rm.GetString("ErrorCallNotSupported"));
            }
            catch (Exception e)
            {
                // Every occurrence of the placeholder token, itself read from resources, is
                // replaced by the number, so the message names the number that was dialed.
                await _errorHandler.HandleException(e, _rm.GetString("ErrorCallUnspecific").Replace(_rm.GetString("ErrorCallOrMessageUnspecificPlaceholderPhoneNumber"), number));
            }
        }

        /// <summary>
        /// Send message delivery to number
        /// </summary>
        /// <param name="number">Phone number to use.</param>
        /// <remarks>
        /// An alert will be shown when there was an exception.
        /// </remarks>
        /// <returns>Task</returns>
        /// // https://docs.microsoft.com/en-us/xamarin/essentials/sms
        public async Task Message(string number)
        {
            // The same blank-number guard as Call applies here.
            if (string.IsNullOrWhiteSpace(number)) return;

            // An empty body opens the composer with only the recipient filled in.
            var message = new SmsMessage("", number);

            try
            {
                await Sms.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // As with calls, an unsupported feature only shows a message and the exception is
                // dropped.
                _errorHandler.DisplayException(_rm.GetString("ErrorMessageNotSupported"));
            }
            catch (Exception e)
            {
                // Uses the same shared placeholder resource as Call to insert the number into the
                // message.
                await _errorHandler.HandleException(e, _rm.GetString("ErrorMessageUnspecific").Replace(_rm.GetString("ErrorCallOrMessageUnspecificPlaceholderPhoneNumber"), number));
            }
        }

        #endregion Methods
    }
}
