/*
 * Pairs a push notification token with the name of its device platform.
 */
namespace BelriNex.Models
{
    public class PushTokenModel
    {
        #region Properties

        public string PushToken { get; set; }
        public string DevicePlatform { get; set; }

        #endregion Properties
    }
}
