// Stand-in for Xamarin.Essentials.Permissions: the location permission's status comes from ESSENTIALS_LOCATION_PERMISSION (default Granted).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Unknown = 0, Denied = 1, Disabled = 2, Granted = 3, Restricted = 4 }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }

    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().CheckStatusAsync();

        /// <summary>The stand-in user answers with the same status a check reads.</summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();
            public virtual Task<PermissionStatus> RequestAsync() => CheckStatusAsync();
        }

        public class LocationAlways : BasePermission
        {
            /// <summary>
            /// Case is ignored, so "denied" also parses; the real class asks Android for the
            /// permission's state instead.
            /// </summary>
            public override Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(
                Enum.TryParse(Environment.GetEnvironmentVariable("ESSENTIALS_LOCATION_PERMISSION"), true, out PermissionStatus status) ? status : PermissionStatus.Granted);
        }
    }
}
