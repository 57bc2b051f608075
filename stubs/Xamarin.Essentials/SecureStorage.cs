// Stand-in for Xamarin.Essentials.SecureStorage: kept in the device's shared preferences (a JSON file in ESSENTIALS_STORAGE_DIR).
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static ISharedPreferences Store => Application.Context.GetSharedPreferences("xamarinessentials.securestorage", FileCreationMode.Private);

        public static Task<string> GetAsync(string key) => Task.FromResult(Store.GetString(key, null));

        public static Task SetAsync(string key, string value)
        {
            // Kept as plain text, whereas Xamarin.Essentials encrypts each value with a key from
            // the Android KeyStore.
            Store.Edit().PutString(key, value).Apply();
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            var store = Store;
            if (!store.Contains(key)) return false;
            store.Edit().Remove(key).Apply();
            return true;
        }

        public static void RemoveAll() => Store.Edit().Clear().Apply();
    }
}
