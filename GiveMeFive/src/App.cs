using System;
using PELBERIO;
using Xamarin.Forms;
using GiveMeFive.Helpers;
using PELBERIO.UserData;

namespace GiveMeFive
{
	/// <summary>
	/// Process-wide application object reached through Instance. OAuthSettings is assigned only
	/// inside Instance, so an App created with new keeps it null.
	/// </summary>
	public class App : Xamarin.Forms.Application
	{
		#region Singleton

		static volatile App _Instance;
		static object _SyncRoot = new Object();

		/// <summary>
		/// Use this Application instance
		/// </summary>
		/// <returns>The instance.</returns>
		public static App Instance
		{
			get
			{
				if (_Instance == null)
				{
					lock (_SyncRoot)
					{
						if (_Instance == null)
						{
							// OAuthSettings is set after the constructor returns, so it is still
							// null while the constructor runs.
							_Instance = new App();

							// ClientID is read from persisted settings. The scope is empty and
							// allowCancel is false.
							_Instance.OAuthSettings = new OAuthSettings(
								Settings.ClientID,
                                string.Empty,
								Settings.ServerUrl + "/Login/",
								"http://mobi.campus.example/m/",
								"校園身分驗證服務",
								false
							);
						}
					}
				}

				return _Instance;
			}
		}

		#endregion

		NavigationPage _NavPage;
		string _Token;

		public App()
		{
			// Reading IsAuthenticated here also sends "Authenticated" when a token is stored.
			if (IsAuthenticated)
			{
				Basic.Check();
			}
		}

		public OAuthSettings OAuthSettings { get; private set; }

		/// <summary>
		/// Gets the main application page
		/// </summary>
		/// <returns>The main page.</returns>
		public Page GetMainPage()
		{
			_NavPage = new NavigationPage(new ProfilePage());

			return _NavPage;
		}

		/// <summary>
		/// Determines whether user is logged in.
		/// </summary>
		/// <value><c>true</c> if this instance is authenticated; otherwise, <c>false</c>.</value>
		public bool IsAuthenticated
		{
			// This is not a plain read. A non-blank stored token is copied into _Token and
			// "Authenticated" is sent on every call, which rebuilds any page subscribed to it. A
			// blank stored token leaves _Token as it was.
			get {
				if (!string.IsNullOrWhiteSpace(Settings.AccessToken))
				{
					_Token = Settings.AccessToken;
					MessagingCenter.Send(this, "Authenticated");
				}
				return !string.IsNullOrWhiteSpace(_Token);
			}
		}

		/// <summary>
		/// Gets the access token if logged in.
		/// </summary>
		/// <value>The token.</value>
		public string Token
		{
			get {
				return _Token;
			}
		}

		/// <summary>
		/// Saves the token.
		/// </summary>
		/// <param name="token">The auth token</param>
		public void SaveToken(string token)
		{
			// The token is persisted before Basic.Check and the message, so handlers that read
			// Settings or IsAuthenticated see the new value.
			_Token = token;
            Settings.AccessToken = _Token;
            Basic.Check();
			MessagingCenter.Send(this, "Authenticated");
			new GMF_API_SetLog().Set("Authenticated", "App");
			new GMF_API_SetLog().Set("Login Successful", "App", 1d);
		}

		/// <summary>
		/// Needs GetMainPage to have run first, because _NavPage hosts the login modal.
		/// </summary>
		public void logout()
		{
			new GMF_API_SetLog().Set("Logout", "App");
			new GMF_API_SetLog().Set("CleanUp UserData", "App", 1d);
			Settings.CleanUp();
			_Token = null;
			Basic.CleanUp();
			new GMF_API_SetLog().Set("Open Login Page", "App", 2d);
			_NavPage.Navigation.PushModalAsync(new LoginPage());
		}

		protected override void OnStart()
		{
			new GMF_API_SetLog().Set("OnStart", "App");
		}

		protected override void OnSleep()
		{
			new GMF_API_SetLog().Set("OnSleep", "App");
		}

		protected override void OnResume()
		{
			new GMF_API_SetLog().Set("OnResume", "App");
		}

		/// <summary>
		/// Called when logged in.
		/// </summary>
		public Action SuccessfulLoginAction
		{
			get {
				// Returns a new delegate on each read. It pops the topmost modal and needs
				// _NavPage from GetMainPage.
				return new Action(() => _NavPage.Navigation.PopModalAsync());
			}
		}
	}
}
