/*
 * Gets the current Firebase instance-ID token by awaiting the Play Services task through AsAsync
 * and returning its Token.
 */
using System;
using System.Threading.Tasks;
using Android.Gms.Extensions;
using Firebase.Iid;
using BelriNex.Services.Notifications;

namespace BelriNex.Droid.Services
{
    public class TokenService : ITokenService
    {
        public async Task<string> RequestTokenAsync()
        {
            var result = await FirebaseInstanceId.Instance.GetInstanceId().AsAsync<IInstanceIdResult>();
            return result.Token;
        }
    }
}
