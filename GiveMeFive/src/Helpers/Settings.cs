using Refractored.Xam.Settings;
using Refractored.Xam.Settings.Abstractions;

namespace GiveMeFive.Helpers
{
	/// <summary>
	/// This is the Settings static class that can be used in your Core solution or in any
	/// of your client applications. All settings are laid out the same exact way with getters
	/// and setters.
	/// </summary>
	public static class Settings
	{
        #region Setting Constants

        /// <summary>
        /// Values are persisted through CrossSettings under these keys. Renaming a key leaves the
        /// old stored value unreachable.
        /// </summary>
        private const string ClientID_Key = "client_id_key";
        private static readonly string ClientID_Default = "YOUR_CLIENT_ID";

        private const string AccessToken_Key = "Access_Token_key";
        private static readonly string AccessToken_Default = string.Empty;

        private const string UserName_Key = "username_key";
        private static readonly string UserName_Default = string.Empty;

        private const string ServerUrl_Key = "server_url_key";
        private static readonly string ServerUrl_Default = "https://mobi.campus.example";

        private const string PlatformUrl_Key = "platform_url_key";
        private static readonly string PlatformUrl_Default = "http://203.0.113.11:8730";
        #endregion


        /// <summary>
        /// Clears only the token and the user name; ClientID is kept. An empty token makes App's
        /// stored-token check fail.
        /// </summary>
        public static void CleanUp()
        {
            AccessToken = string.Empty;
            UserName = string.Empty;
        }

        private static ISettings AppSettings
		{
			get
			{
				return CrossSettings.Current;
			}
		}

        /// <summary>
        /// There is no setter here. The default is returned unless some other code has stored a
        /// value under client_id_key.
        /// </summary>
        public static string ClientID
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(ClientID_Key, ClientID_Default);
            }
        }

        /// <summary>
        /// Scheme and host of the campus API and its sign-in.
        /// </summary>
        public static string ServerUrl
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(ServerUrl_Key, ServerUrl_Default);
            }
        }

        /// <summary>
        /// Scheme and host of the older gamification platform.
        /// </summary>
        public static string PlatformUrl
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(PlatformUrl_Key, PlatformUrl_Default);
            }
        }

        public static string AccessToken
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(AccessToken_Key, AccessToken_Default);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(AccessToken_Key, value);
            }
        }

        public static string UserName
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(UserName_Key, UserName_Default);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserName_Key, value);
            }
        }
    }

}
