using Refractored.Xam.Settings;
using Refractored.Xam.Settings.Abstractions;

namespace PELBERIO.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
		/// <summary>
		/// Stored under fixed keys, so renaming a key makes previously saved values unreachable.
		/// </summary>
		private const string ClientID_Key = "client_id_key";
		private static readonly string ClientID_Default = "YOUR_CLIENT_ID";

        private const string AccessToken_Key = "Access_Token_key";
        private static readonly string AccessToken_Default = string.Empty;

        private const string DataApiUrl_Key = "data_api_url_key";
        private static readonly string DataApiUrl_Default = "https://mobi.example";

        private const string StoreUrl_Key = "store_url_key";
        private static readonly string StoreUrl_Default = "https://play.google.com";

        public static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        /// <summary>
        /// No setter: this is only read, giving the stored value or the placeholder default.
        /// </summary>
        public static string ClientID
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(ClientID_Key, ClientID_Default);
            }		
        }

        /// <summary>
        /// Scheme and host of the user data service.
        /// </summary>
        public static string DataApiUrl
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(DataApiUrl_Key, DataApiUrl_Default);
            }
        }

        /// <summary>
        /// Scheme and host of the store page read by CheckVersion.
        /// </summary>
        public static string StoreUrl
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(StoreUrl_Key, StoreUrl_Default);
            }
        }

        public static string AccessToken
        {
            get
            {
                // An empty string means no token has been stored yet.
                return AppSettings.GetValueOrDefault<string>(AccessToken_Key, AccessToken_Default);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(AccessToken_Key, value);
            }
        }
    }
}
